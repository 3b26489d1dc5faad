/*
 * Handles one data point's property writes, periodic read scheduling, subscriber counting and
 * loading from the configuration database. Write first validates the property through
 * ValidatePropertyID. It then either pushes a value to the device (range check, release check,
 * port check, device write) or updates a stored property. Update and Update1 decide on each
 * interface pass whether the sampling period has elapsed, report 0, 1, 2 or -1, and hand a
 * parameter block to the read overloads. ItemInUseCounter toggles m_active, which both update
 * methods test, and resets the m_LastUpdateTimer field they share, while ReadItemFromDatabase
 * fills the fields everything else depends on.
 */
using System;
using System.Collections;
using System.Text;
using Opc;
using Opc.Da;
using System.Windows.Forms;
using SytaLin;
using TordeVel;
using VeltaRen;

namespace SytaLin
{
    public partial class DeviceItem
    {
        /// <summary>
        /// Writes either the item value or one property and reports the outcome in an
        /// IdentifiedResult named after this item; a non-OK ResultID means nothing was stored. The
        /// value path ends in a device write and updates m_value, m_quality and m_timestamp, while
        /// the property path only changes in-memory fields or m_properties.
        /// </summary>
        public IdentifiedResult Write(
			PropertyID     propertyID,
			ItemValue      value
		)
		{
			// create the result.
			IdentifiedResult result = new IdentifiedResult();
			result.ItemName = this.m_itemID;
			result.ItemPath = null;
			// Write access is checked first, so for the access-checked codes an item that is
			// neither writable nor read-writable gets E_READONLY before any type or range test.
			result.ResultID = ValidatePropertyID(propertyID, accessRights.writable);
			result.DiagnosticInfo = null;
			
			// check if invalid property id.
			if (result.ResultID != ResultID.S_OK)
			{
				return result;
			}

			// check for standard properties.
			if (propertyID == Property.VALUE)
			{
                // Werte normalerweise durch Direktwrite erlaubt, Ausn.: nicht per Direktwrite geschrieben Items
                SytaLin.DeviceItem.Parameters param = new SytaLin.DeviceItem.Parameters();

                // The parameter block carries the addressing for every protocol family, so the
                // release check, port opening and device write all see the same snapshot; limits
                // start unbounded and are narrowed per EU type below.
                param.DeviceFamily = m_DeviceFamily;
                param.Adresse = m_Adresse;
                param.Interfacenummer = m_Interfacenummer;
                param.iso1745 = m_ISO1745Param;
                param.modbus = m_ModbusParam;
                param.opc = m_OpcParam;
                param.profibus = m_ProfibusParam;
                param.ifcParam = m_ifcParam;
                param.timeStamp = m_timestamp;
                param.SamplingRate = m_samplingRate;
                param.FreigabeKanal = m_FreigabeKanal;
                param.FreigabeBedingung = m_FreigabeBedingung;
                param.MaxValue = Double.MaxValue;
                param.MinValue = Double.MinValue;

                switch (m_euType)
                {
                    // Analog items reject out-of-range values before the device is touched.
                    // Example: with m_minValue 0 and m_maxValue 100, writing 150 returns E_RANGE
                    // and leaves value, quality and timestamp unchanged, while 100 passes because
                    // the bounds are inclusive.
                    case euType.analog:
                        {
                            // neue Werte pruefen
                            param.MaxValue = m_maxValue;
                            param.MinValue = m_minValue;
                            object newValue;
                            Double newDblValue;

                            // Array values are checked element by element; scalars take the else
                            // branch.
                            if (((value != null) && (value.Value.GetType().IsArray)))
                            {
                                // Items recognised by CheckForSpecialEngToolItem or
                                // CheckForProgrammerItem skip the range check entirely.
                                if (!CheckForSpecialEngToolItem() && !CheckForProgrammerItem())
                                {
                                    System.Array varray = (Array)value.Value;

                                    // Every element is converted to Double and checked; the first
                                    // element outside the range aborts the whole write, so part of
                                    // an array is never sent.
                                    foreach (object varItem in varray)
                                    {
                                        newValue = this.ChangeValue(varItem, typeof(Double));
                                        newDblValue = (Double)newValue;

                                        if ((newDblValue > m_maxValue) || (newDblValue < m_minValue))
                                        {
                                            result.ResultID = ResultID.Da.E_RANGE;
                                            return result;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!CheckForSpecialEngToolItem() && !CheckForProgrammerItem())
                                {
                                    // Scalar values get the same inclusive check after conversion
                                    // to Double.
                                    newValue = this.ChangeValue(value.Value, typeof(Double));
                                    newDblValue = (Double)newValue;

                                    if ((newDblValue > m_maxValue) || (newDblValue < m_minValue))
                                    {
                                        result.ResultID = ResultID.Da.E_RANGE;
                                        return result;
                                    }
                                }
                            }
                        }
                        break;
                    // Enumerated items pass the index range of m_euInfo to the device layer
                    // instead of being checked here; with three labels the allowed range is 0 to
                    // 2.
                    case euType.enumerated:
                        param.MaxValue = m_euInfo.Length - 1;
                        param.MinValue = 0;
                        break;
                }

                // erst mal enable und readback beim Direktwrite checken
                Quality avail;

                // The release check runs before the port is opened. If it is not Good, the item's
                // quality becomes that result, the timestamp moves to now, and S_FALSE with the
                // CANNOTWRITE text is returned without a device call.
                avail = CheckReleaseState(param);

                if (avail != Opc.Da.Quality.Good)
                {
                    this.m_quality = avail;
                    this.m_timestamp = HighResClock.Now;
                    result.ResultID = Opc.ResultID.S_FALSE;
                    result.DiagnosticInfo = m_cache.GetString("CANNOTWRITE", "");
                    return result; 
                }

                // check Device availability (Comport open?)
                avail = CheckForOpeningComport(ref param);

                // CheckForOpeningComport gets the parameter block by reference and may adjust it
                // before WriteMeasValuestoDevice uses it; any quality other than Good leads to the
                // S_FALSE branch below.
                if (avail == Opc.Da.Quality.Good)
                {
                    // Datei oeffnen und Zeile schreiben
                    IdentifiedResult Ir = WriteMeasValuestoDevice(value, param, ref avail);

                    // Success needs both an OK result and a Good quality, because
                    // WriteMeasValuestoDevice can lower avail through its ref parameter even when
                    // its result is OK.
                    if ((Ir.ResultID == ResultID.S_OK) && (avail == Quality.Good))
                    {
                        // Special engineering-tool and programmer items are written to the device,
                        // but their cached value is not replaced.
                        if (!CheckForSpecialEngToolItem() && !CheckForProgrammerItem())
                        {
                            // gueltig
                            m_value = Opc.Convert.Clone(value.Value);
                        }

                        // A quality and timestamp supplied by the caller win over the device's, so
                        // a client can stamp the value it writes.
                        if (value.QualitySpecified)
                            this.m_quality = value.Quality;
                        else
                            this.m_quality = avail;

                        if (value.TimestampSpecified)
                            this.m_timestamp = value.Timestamp;
                        else
                            this.m_timestamp = HighResClock.Now;

                        result.ResultID = ResultID.S_OK;
                    }
                    else
                    {
                        // On failure the device's own diagnostic text is passed through when
                        // present, otherwise the generic CANNOTWRITE text from m_cache.
                        result.ResultID = Ir.ResultID;

                        if (Ir.DiagnosticInfo != null)
                            result.DiagnosticInfo = Ir.DiagnosticInfo;
                        else
                            result.DiagnosticInfo = m_cache.GetString("CANNOTWRITE", "");

                        this.m_quality = avail;
                        this.m_timestamp = HighResClock.Now;
                        return result;
                    }
                }
                else
                {
                    this.m_quality = avail;
                    this.m_timestamp = HighResClock.Now;
                    // When the port cannot be opened, the same quality, timestamp and S_FALSE
                    // handling applies as for a blocked release.
                    result.ResultID = Opc.ResultID.S_FALSE;
                    result.DiagnosticInfo = m_cache.GetString("CANNOTWRITE", "");
                }
			}
			else
			{
				// check if standard property.
				PropertyDescription descriptor = PropertyDescription.Find(propertyID);
				
				// Any property ID not known to PropertyDescription is rejected here, even if
				// ValidatePropertyID accepted it as a custom property.
				if (descriptor == null)
				{
					result.ResultID = ResultID.Da.E_INVALID_PID;
					return result;
				}

				// check if a valid data type.
				if (!descriptor.Type.IsInstanceOfType(value.Value))
				{
					// The value must already be an instance of the property's declared type; no
					// conversion is attempted, so an int sent for a double property ends here.
					result.ResultID = ResultID.Da.E_BADTYPE;
					return result;
				}
	
				// apply the update.
				switch (propertyID.Code)
				{
					// Most standard codes are read-only here even when ValidatePropertyID let them
					// through. Only the codes that assign a field below are writable, and each of
					// those returns with the S_OK set at the start.
					case 1   : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 3   : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 4   : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 5   : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					// The scan rate is stored as given, without the per-family minimum that
					// GetAccurateScanrateForDevice applies at load time.
					case 6   : { this.m_scanRate = (float)value.Value; return result; }
					case 7   : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 8   : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					// These change the limits used by the analog range check in the value path
					// above.
					case 102 : { m_maxValue = (double)value.Value; return result; }
					case 103 : { m_minValue = (double)value.Value; return result; }
					case 104 : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 105 : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 106 : { this.m_closeLabel = (string)Opc.Convert.Clone(value.Value); return result; }
					case 107 : { this.m_openLabel = (string)Opc.Convert.Clone(value.Value); return result; }
					case 100 : { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 101 : { this.m_description = (string)Opc.Convert.Clone(value.Value); return result; }
                    // The default value is stored as the given object without Opc.Convert.Clone,
                    // unlike the string properties.
                    case 5001: { m_defValue = value.Value; return result; }
					case 5003: { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }
					case 5002: { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }

					case 5004:
					case 5005:
					case 5006:
					case 5007:
					case 5008:
					case 5009:
					case 5010:
					case 5011:
					case 5012:
					case 5013:
					case 5014:
					case 5015:
					case 5016:
					case 5017:
					case 5018:
					case 5019: { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }

					case 5020:
					case 5021:
					case 5022:
					case 5023: { result.ResultID = Opc.ResultID.Da.E_READONLY; return result; }

					// Codes not listed must already exist in m_properties and are replaced with a
					// clone of the new value; new custom properties cannot be created through this
					// path.
					default							: 
				    {

				        // check if custom property.
				        if (!this.m_properties.Contains(propertyID))
				        {
				            result.ResultID = ResultID.Da.E_INVALID_PID;
				            return result;
				        }

				        // update the property.
				        this.m_properties[propertyID] = Opc.Convert.Clone(value.Value);
				    } break;
				}
			}

			return result;
		}

		/// <summary>
		/// Slot-based scheduler: it divides the current UTC tick count by the sampling period to
		/// get a slot number and reads at most once per slot. It returns 0 for items of another
		/// interface or inactive items, 2 when the slot has not advanced, -1 when more than two
		/// slots were skipped, and 1 otherwise.
		/// </summary>
		public short Update1(Int16  IfcNr)
		{
            short iUpdateResult = 0;
			// check if the item has been removed.
            // nur die Items der akt. Schnittstelle
			if (this.m_Interfacenummer != IfcNr)
			{
                // Items of other interfaces are left alone, so one pass only handles the given
                // interface.
                return 0;
			}

			// skip inactive items.
            // Item freigegeben ?
            if (m_active == false)
			{
				return 0;
			}

            // Converts the sampling rate in milliseconds to ticks, at 10,000 ticks per
            // millisecond; 100 ms gives 1,000,000 ticks.
            Int64 TimerPeriod = (Int64)(m_samplingRate * TimeSpan.TicksPerMillisecond);

            // Sampling rate an Timerperiode anpassen
            Int64 utcNow = TordeVel.HighResClock.UtcNowTicks;

            // Example: with a 1,000,000-tick period and utcNow 5,000,350,000 the slot is 5000, and
            // every call until utcNow reaches 5,001,000,000 yields the same slot.
            Int64 divResult = utcNow / TimerPeriod;

            // A slot no later than the stored one means the period has not elapsed; the only call
            // let through is the first one while m_FirstReadDone is still false.
            if (divResult <= m_LastUpdateTimer)
            {
                if (m_FirstReadDone == false)
                {
                    // die 1. Messung immer sofort machen
                    m_FirstReadDone = true;
                }
                else
                {
                    // noch kein Scantime abgelaufen, irgendwas falsch?
                    // Wahrscheinlich zu kurze Scantime, d.h. bei Profibusgeraeten werden die letzten Daten
                    // nicht mehr geholt
                    // Trotzdem Readliste anzeigen
                    return 2;
                }
            }

            // Items whose ID contains PELRAVEL_Internals always report 1 and are never marked as
            // missed.
            if (this.m_itemID.IndexOf("PELRAVEL_Internals") == -1)
            {
                // Zeit zum Lesen erreicht
                if (m_LastUpdateTimer > 0)
                {
                    // Lateness is counted in slots: with last slot 5000, a current slot of 5003
                    // gives -1 and 5002 still gives 1.
                    if (divResult > (m_LastUpdateTimer + 2)) // 2 ist fest, kann auch aus Scanztime berech. werden
                    {
                        // Item wurde letztendlich nicht gelesen
                        iUpdateResult = -1;
                    }
                    else
                    {
                        // Item wurde gelesen
                        iUpdateResult = 1;
                    }
                }
                else
                {
                    // 1. Messung
                    iUpdateResult = 1;
                }
            }
            else
            {
                // Item wurde gelesen
                iUpdateResult = 1;
            }

            // last update time
            m_LastUpdateTimer = divResult; 
                  
            // The value just stored in m_LastUpdateTimer is a slot count, whereas Update and
            // ItemInUseCounter put raw tick values into the same field.
            m_FirstReadDone = true;

            // Unlike Write, the read parameters carry the instrument range as MaxValue/MinValue
            // and the scale as HighEU/LowEU, plus the default value, formula and function for the
            // read overload.
            SytaLin.DeviceItem.Parameters param = new SytaLin.DeviceItem.Parameters();

            param.SamplingRate = m_samplingRate;
            param.MaxValue = m_maxRange;
            param.MinValue = m_minRange;
            param.HighEU = m_maxValue;
            param.LowEU = m_minValue;
            param.DefValue = m_defValue;
            param.Formel = m_FormelString;
            param.Function = m_PELRAVELFunction;
            param.DeviceFamily = m_DeviceFamily;
            param.Adresse = m_Adresse;
            param.Interfacenummer = m_Interfacenummer;
            param.iso1745 = m_ISO1745Param;
            param.modbus = m_ModbusParam;
            param.opc = m_OpcParam;
            param.profibus = m_ProfibusParam;
            param.ifcParam = m_ifcParam;
            param.timeStamp = m_timestamp;
            param.FreigabeBedingung = m_FreigabeBedingung;
            param.FreigabeKanal = m_FreigabeKanal;

            switch (m_euType)
            {
                case euType.analog:
                    param.HighEU = m_maxValue;
                    param.LowEU = m_minValue;
                    break;
                // Enumerated items replace the instrument range with the label index range 0 to
                // m_euInfo.Length - 1.
                case euType.enumerated:
                    param.MaxValue = m_euInfo.Length - 1;
                    param.MinValue = 0;
                    break;
            }

            // The release result goes straight into m_quality, so a blocked item shows that
            // quality although no read happens; the schedule has already advanced, so the return
            // code still reports the slot as handled.
            m_quality = CheckReleaseState(param);

            if (m_quality != Quality.Good)
            {
                return iUpdateResult; // Release aus, bzw. kein Readback
            }

            // Comport oeffnen, falls moeglich
            m_quality = CheckForOpeningComport(ref param);

            // The read overload receives the same utcNow that fixed the slot, so the read and its
            // scheduling share one time.
            if (m_quality == Quality.Good)
            {
                 Update1(m_value, param, true, utcNow ); 
            }

            return iUpdateResult;
		}

        /// <summary>
        /// Tick-based scheduler with the same return codes as Update1: an item is due one full
        /// sampling period after the tick stored in m_LastUpdateTimer. It returns 0 for another
        /// interface or an inactive item, 2 before the due time, -1 when more than 0.5 ms past it
        /// and 1 otherwise, then calls the Update overload with the same timestamp.
        /// </summary>
        public short Update(Int16  IfcNr)
        {
            short iUpdateResult = 0;

            // check if the item has been removed.
            // nur die Items der akt. Schnittstelle
            if (this.m_Interfacenummer != IfcNr)
            {
                return 0;
            }

            // skip inactive items.
            // Item freigegeben ?
            if (m_active == false)
            {
                return 0;
            }

            Int64 TimerPeriod = (Int64)TordeVel.HighResClock.MsToTicks(m_samplingRate);

            // Sampling rate an Timerperiode anpassen
            Int64 utcNow = TordeVel.HighResClock.UtcNowTicks;
            // Due time of the next read; with the last read at t and a sampling rate of 100 ms,
            // the item is due at t + 100 ms.
            Int64 utcNowAdjusted = m_LastUpdateTimer + TimerPeriod;

            // Calls between the last read and the due time are too early, so at t + 60 ms the
            // method returns 2. If the clock reads earlier than the stored tick, this test fails
            // and the read goes ahead.
            if ((utcNow < utcNowAdjusted) && (m_LastUpdateTimer <= utcNow))
            {
                if (m_FirstReadDone == false)
                {
                    // die 1. Messung immer sofort machen
                    m_FirstReadDone = true;
                }
                else
                {
                    // noch kein Scantime abgelaufen, irgendwas falsch?
                    // Wahrscheinlich zu kurze Scantime, d.h. bei Profibusgeraeten werden die letzten Daten
                    // nicht mehr geholt
                    // Trotzdem Readliste anzeigen
                    return 2;
                }
            }

            // Example for the lateness test below: at t + 100.3 ms the result is 1 and at t + 101
            // ms it is -1; the read still happens in both cases.
            if (this.m_itemID.IndexOf("PELRAVEL_Internals") == -1)
            {
                // Zeit zum Lesen erreicht
                if (m_LastUpdateTimer > 0)
                {
                    // Being more than 0.5 ms past the due time (last update plus one sampling
                    // period) counts as missed.
                    if (TordeVel.HighResClock.CalcTimeSpan(utcNowAdjusted, utcNow).TotalMilliseconds > 0.5)
                    {
                        // Item wurde letztendlich nicht gelesen
                        iUpdateResult = -1;
                    }
                    else
                    {
                        // Item wurde gelesen
                        iUpdateResult = 1;
                    }
                }
                else
                {
                    // 1. Messung
                    iUpdateResult = 1;
                }
            }
            else
            {
                // Item wurde gelesen
                iUpdateResult = 1;
            }

            // last update time
            m_LastUpdateTimer = utcNow; 
            // The stored tick is the actual call time, not the due time, so a delay shifts later
            // periods instead of piling up: a read at t + 101 ms makes the next due time t + 201
            // ms.
            m_FirstReadDone = true;

            Update(utcNow);
 
            return iUpdateResult;
       }
        /// <summary>
        /// This function increments or decrements the number of OPC clients that are using the item.  
        /// If the item is not being used any more it falls back to the active state configured in the database.
        /// </summary>
        /// <param name="sAddOrRemove">positive to increment, otherwise decrement</param>		
        public uint ItemInUseCounter(Int16 sAddOrRemove)
        {
            // Remembers the state before the change, so the subscription removal below runs only
            // on a change from active to inactive.
            bool bWasActive = m_active;
            
            // update the number of subscriptions that are using the data point.
            if (sAddOrRemove > 0)
                m_InUseCount++;
            else
            {
                // The count never drops below zero; an argument of zero counts as a decrement.
                if (m_InUseCount > 0)
                    m_InUseCount--;
            }

            // update the mode.
            if (m_InUseCount > 0)
            {
                // Setting m_LastUpdateTimer to now when an inactive item gains a user starts the
                // tick schedule in Update from this moment, so the first period is measured from
                // activation.
                if (m_active == false)
                {
                    // Start der Berechnung für Profiinternals etc.
                    m_LastUpdateTimer = TordeVel.HighResClock.UtcNowTicks;
                }
                m_active = true;
            }
            else
            {
                // With no users left, the item returns to its configured state, so an item active
                // in the configuration stays active. Example: an item configured inactive, with
                // two adds and then two removes, ends with a count of 0 and is inactive again.
                m_active = m_bActiveInConfigDB;
            }

            // Falls das Items nicht mehr aktiv ist PELRAVEL_internals Bezug entfernen
            if (bWasActive)
            {
                // Only items of families 12 and 16 are removed from their subscription, identified
                // by interface parameters, item parameters and sampling rate.
                if (m_active == false)
                {
                    // OPC_Internals
                    if (m_DeviceFamily == 12 || m_DeviceFamily == 16)
                    {
                        // Scanrate anpassen je nach verbleibenden angemeldeten Items mit gleicher Scanrate
                        RemoveItemFromSubscription(m_ifcParam, m_OpcParam, m_samplingRate);                        
                    }
                }
            }

            return m_InUseCount;
        }

        /// <summary>
        /// liefert eine mögliche Scanrate entsprechend der TVS Geraetefamilie zurück
        /// </summary>
        /// <param name="nSamplingRate">gew. Scanrate</param>
        /// <returns>moegl. Scanrate fuer entspr Geraetefamilie</returns>
        public int AdjustItemSamplingRate(int nSamplingRate)
        {
            // The base is the item's own rate, raised to the device-family minimum and to at least
            // 1; the requested rate is rounded up to a multiple of this base.
            int ActualSamplingRate = this.m_samplingRate;

            // A request of -9999 asks for the family minimum alone, without regard to the item's
            // rate.
            if (nSamplingRate == -9999)
            {
                ActualSamplingRate = GetAccurateScanrateForDevice(0, DeviceFamily);
                return ActualSamplingRate;
            }
            // Any other negative request is answered with -1.
            if (nSamplingRate < 0) 
            {
                return -1;
            }

            // minimum des GG
            if (ActualSamplingRate < GetAccurateScanrateForDevice(m_samplingRate, DeviceFamily)) ActualSamplingRate = GetAccurateScanrateForDevice(m_samplingRate, DeviceFamily);
            // gcd 1
            if (ActualSamplingRate <= 0) ActualSamplingRate = 1;
            // anpassen
            if ( (nSamplingRate>0) && (nSamplingRate % ActualSamplingRate != 0))
            {
                // Example: base 250 and request 600 give (2 + 1) * 250 = 750, while a request of
                // 500 is already a multiple and is returned unchanged.
                return ((nSamplingRate / ActualSamplingRate) + 1) * ActualSamplingRate;
            }
            else if (nSamplingRate <= 0) 
            {
                // A request of 0 yields the base rate.
                return ActualSamplingRate;
            }

            return nSamplingRate;
        }

        public Boolean CheckValueForDeadBand()
        {
            // Decides whether the current value differs enough from LastHisValue to be kept, with
            // DeadBand as a percentage of the scale span m_maxValue - m_minValue. It returns true
            // with no dead band, no history or current value, or a zero span, and false for array
            // values or when a conversion throws.
            try
            {
                if ((DeadBand <= 0) || (LastHisValue == null) || (Value == null))
                    return true;

                // DeadBand is a percentage, so 1 becomes 0.01 of the span.
                Double DBDiff = DeadBand / 100f;

                Double fullDiff = m_maxValue - m_minValue;

                if (fullDiff == 0)
                    return true;

                Double ActValue = 0;
                Double LastHi1Value = 0;

                if (Value.GetType().IsArray)
                    return false;

                ActValue = (double)Opc.Convert.ChangeType(Value, typeof(double));

                if (LastHisValue.GetType().IsArray)
                    return false;

                LastHi1Value = (double)Opc.Convert.ChangeType(LastHisValue, typeof(double));

                // Example: span 0 to 200, dead band 1, last value 50: a current 53 gives 3/200 =
                // 0.015 > 0.01 and returns true, while 51 gives 0.005 and returns false; a change
                // exactly at the threshold returns false.
                if ((Math.Abs((ActValue - LastHi1Value) / fullDiff)) > DBDiff)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
 
        
        
        /// <summary>
        /// Retrieves the Sampling Rate of the item.
        /// </summary>
		public int SamplingRate { get { return this.m_samplingRate; }  }

        /// <summary>
        /// Retrieves the Device type of the item.
        /// </summary>
        public Int16 DeviceFamily { get { return m_DeviceFamily; } }

        /// <summary>
        /// Retrieves or sets the device address of the item.
        /// </summary>
        public Int16 DeviceAddress { get { return this.m_Adresse; }
                                       // A new address reaches later parameter blocks built by
                                       // Write and the update methods; m_ProfibusParam.addr keeps
                                       // the value copied at load time.
                                       set { this.m_Adresse = value; } }
		
		/// <summary>
		/// Retrieves the interface number of the item.
		/// </summary>
		public Byte IfcNr { get { return this.m_Interfacenummer; }  }

        /// <summary>
        /// Identifies the Funktionsblock-Number for the ISO1745 line.
        /// </summary>
        public Int16 FbNr { get { return m_ISO1745Param.fbNr; } }

        /// <summary>
        /// Identifies the Function-Number  for the ISO1745 line.
        /// </summary>
        public Int16 FNr { get { return m_ISO1745Param.fNr; } }

        /// <summary>
        /// Identifies the Code for the ISO1745 line.
        /// </summary>
        public Int16 Code { get { return m_ISO1745Param.code; } }

        /// <summary>
        /// Identifies the Bit for the ISO1745 line.
        /// </summary>
        public Byte BitNr { get { return m_ISO1745Param.bitNr; } }


        /// <summary>
        /// Identifies the Memaddr for the Modbus .
        /// </summary>
        public UInt16 SpeicherAdresse { get { return this.m_ModbusParam.SpeicherAdresse; } }

        /// <summary>
        /// Identifies the MB_Format for the Modbus .
        /// </summary>
        public Byte Format { get { return this.m_ModbusParam.Format; } }

        /// <summary>
        /// Identifies the ReadCode for the Modbus .
        /// </summary>
        public Byte ReadCode { get { return this.m_ModbusParam.ReadCode; } }

        /// <summary>
        /// Identifies the WriteCode for the Modbus .
        /// </summary> 
        public Byte WriteCode { get { return this.m_ModbusParam.WriteCode; } }
        

        /// <summary>
        /// Retrieves the IdentNumber of the item.
        /// </summary>
        public UInt32 IdentNumber { get { return this.m_ModbusParam.Ident; } }

        
        
        /// <summary>
        /// Retrieves the Modbusindex of the item.
        /// </summary>
        public UInt16 ModbusIndex { get { return this.m_ModbusParam.ModbusIndex; } }

        /// <summary>
        /// Retrieves the Modbus Datentyp of the item.
        /// </summary>
        public UInt16 ReqDatatype { get { return this.m_ModbusParam.Datentyp; } }

        /// <summary>
        /// Retrieves the last value of the item.
        /// </summary>
        public Object Value { get { return m_value; } }

        /// <summary>
        /// Retrieves the last history value of the item.
        /// </summary>
        public Object LastHisValue { get { return m_LastHisValue; }
                                     // CheckValueForDeadBand compares Value against whatever is
                                     // stored here.
                                     set { m_LastHisValue = value; } }

        /// <summary>
        /// Retrieves the gradient of the item.
        /// </summary>
        public Object Gradient { get { return m_GradientValue; } }

        /// <summary>
        /// Retrieves the quality of the item.
        /// </summary>
		public Quality Quality { get { return this.m_quality; }  }

        /// <summary>
        /// Retrieves the timestame of the item.
        /// </summary>
        public DateTime TimeStamp { get { return m_timestamp; } }

        /// <summary>
        /// Retrieves the status of the item.
        /// </summary>
        public bool Active { get { return m_active; } }
 
        /// <summary>
        /// Retrieves the Default Value of the item.
        /// </summary>
        public Object DefaultValue { get {return m_defValue;} }

        /// <summary>
        /// Retrieves the ReadList of the item.
        /// </summary>
        public System.Collections.ArrayList ReadList { get { return m_readList; } }

        /// <summary>
        /// Retrieves the max-Scale of the item.
        /// </summary>
		public double MaxValue { get { return m_maxValue; }  }

        /// <summary>
        /// Retrieves the min-Scale of the item.
        /// </summary>
        public double MinValue { get { return m_minValue; } }

        /// <summary>
        /// Retrieves the status of Software-Alarms of the item.
        /// </summary>
        public bool SoftwareAlarme { get { return m_Softwarealarme; } }

        /// <summary>
        /// Interface parameters that every parameter block copies into ifcParam.
        /// </summary>
        public IFCPARAMETER IFCPARAM { get { return m_ifcParam; } }

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later changes made by the caller
        /// show through ReadList.
        /// </summary>
        public void AddReadList(System.Collections.ArrayList readList)
        {
            m_readList = readList;
        }

        public string GetKanalName()
        {
            return m_KanalName;
        }

        public ISO1745READWRITE GetISO1745Param()
        {
            return m_ISO1745Param;
        }

        public KANALMODBUS GetModbusParam()
        {
            return m_ModbusParam;
        }

        public KANALOPC GetOpcParam()
        {
            return m_OpcParam;
        }

        public PROFIBUSREADWRITE GetProfibusParam()
        {
            return m_ProfibusParam;
        }
        /// <summary>
        /// Replaces the interface parameters used by later parameter blocks and by the subscription
        /// removal in ItemInUseCounter.
        /// </summary>
        public void SetIfcPram(IFCPARAMETER ifcParam)
        {
            this.m_ifcParam = ifcParam;
        }

        /// <summary>
        /// Stores the value in every case, null included. Quality is raised to Good only for a
        /// non-null value with bQuality set and otherwise keeps its old value, and the timestamp is
        /// never touched.
        /// </summary>
        public void SetValue(Object newValue, Boolean bQuality)
        {
            m_value = newValue;

            if (newValue != null)
            {
                if (bQuality)
                    m_quality = Quality.Good;
            }
        }

        /// <summary>
        /// Loads the item's configuration from the database reader into the fields and returns the
        /// default value converted to the item's data type. It returns null when the reader yields
        /// no channel data, with the fields untouched, and also for a deactivated item not marked
        /// as an OPC item, whose fields have by then been filled.
        /// </summary>
        private Object ReadItemFromDatabase(ItemsInDatabase reader, Type datatype)
        {
            KANALCOMMON	commonPart;
            commonPart = new KANALCOMMON();

			Object			canonialValue = null;
            Boolean         OpcItem = false;

            // Without a concrete requested type, the type comes from the reader's canonical type
            // string through ReadType; it drives the precision choices and the final conversion.
            if ((datatype == null) || (datatype == typeof(Object)))
            {
                datatype = this.ReadType(reader, reader.GetCanonialTypeString());
            }

            Object			defValue;
			Int16			deviceFamily;
			deviceFamily  = reader.GetDeviceFamily();

            // check for error.
            canonialValue = reader.GetDataFromReader(ref commonPart);

			// A null payload means no channel data, and the method returns null without changing
			// any field.
			if (canonialValue != null)
			{
				// Werte in Grundstruktur ablegen
				this.m_DeviceFamily = deviceFamily;
				this.m_Adresse = commonPart.Adresse;
				this.m_Interfacenummer = commonPart.Interfacenummer;
				this.m_samplingRate = commonPart.Intervall;

				// Every loaded item starts Bad with waiting-for-initial-data bits until a read
				// supplies a value; only the branch for family 10 below sets Good at once.
				m_quality = Quality.Bad;
				m_quality.QualityBits = qualityBits.badWaitingForInitialData;

				m_accessRights = (accessRights)commonPart.Accessrights;
				// The scan rate is the configured interval raised to the family minimum; for
				// example, 2 ms for a family 9 item becomes 5.
				this.m_scanRate = GetAccurateScanrateForDevice( m_samplingRate, deviceFamily);
                this.m_maxRange = commonPart.HighInstrRange;
				this.m_minRange = commonPart.LowInstrRange;
				this.m_maxValue = commonPart.HighScale;
				this.m_minValue  = commonPart.LowScale ;
				
			    this.m_Limit_HiHi_aktivieren = commonPart.Limit_HiHi_aktivieren;
			    this.m_Limit_HiHi = commonPart.Limit_HiHi;
			    this.m_Alarmtext_HiHi = commonPart.Alarmtext_HiHi;

                this.m_HiHiAlrBit = commonPart.HiHiAlrBit;

                this.m_Limit_Hi_aktivieren = commonPart.Limit_Hi_aktivieren;
                this.m_Limit_Hi = commonPart.Limit_Hi;
                this.m_Alarmtext_Hi = commonPart.Alarmtext_Hi;
                this.m_HiAlrBit = commonPart.HiAlrBit;

                this.m_Limit_Lo_aktivieren = commonPart.Limit_Lo_aktivieren;
                this.m_Limit_Lo = commonPart.Limit_Lo;
                this.m_Alarmtext_Lo = commonPart.Alarmtext_Lo;
                this.m_LoAlrBit = commonPart.LoAlrBit;

                this.m_Limit_LoLo_aktivieren = commonPart.Limit_LoLo_aktivieren;
                this.m_Limit_LoLo = commonPart.Limit_LoLo;
                this.m_Alarmtext_LoLo = commonPart.Alarmtext_LoLo;
                this.m_LoLoAlrBit = commonPart.LoLoAlrBit;

                 this.m_Automatische_Skalierung = commonPart.Automatische_Skalierung;

                this.m_SkalenUrsprung = commonPart.SkalenUrsprung;

                this.m_Nachkommastellen = commonPart.Nachkommastellen;
                
                this.m_Softwarealarme = commonPart.Softwarealarme;

                this.m_Historiengruppe = commonPart.Historiengruppe;

                this.m_AlarmHysterese = commonPart.AlarmHysterese;

                // Freigabe
                this.m_FreigabeKanal = commonPart.FreigabeKanal;
                this.m_FreigabeBedingung = commonPart.FreigabeBedingung;

                // Default Quality
                m_SavQuality = Quality.Bad;
                m_SavQuality.QualityBits = qualityBits.badWaitingForInitialData;
                m_SavQuality.LimitBits = limitBits.constant;

				this.m_closeLabel  = commonPart.ContactCloseLabel;
				this.m_openLabel   = commonPart.ContactOpenLabel;
			    // Items always load as analog, with m_euInfo holding the low and high scale as
			    // strings.
			    this.m_euType = euType.analog;
			    this.m_euInfo = new string[2];
			    this.m_euInfo[0] = m_minValue.ToString();
			    this.m_euInfo[1] = m_maxValue.ToString();

			    this.m_active = (commonPart.Deaktiviert ? false : true);
				// The configured active state is kept separately so that ItemInUseCounter can fall
				// back to it when the last user leaves.
				this.m_bActiveInConfigDB = this.m_active;

                OpcItem = commonPart.OpcItem;

				this.m_description = commonPart.Beschreibung;
				this.m_engUnits  = commonPart.Einheit;
                // The default value is converted with the m_datatype field, not with the datatype
                // argument resolved above.
                this.m_defValue = this.ChangeValue(commonPart.DefaultValue, this.m_datatype);
    			this.m_KanalName = commonPart.Kanalname;
				this.m_pelravelPID = commonPart.PID;
				this.m_DeadBand = System.Convert.ToSingle(commonPart.Datenreduktion);

                this.m_InViewerVisible = commonPart.InViewerVisible;
                this.m_ViewerSendType = commonPart.ViewerSendType;
                this.m_ViewerSendData = commonPart.ViewerSendData;

                this.m_Tag = commonPart.Tag;
                this.m_BitNr = commonPart.BitNr;

				defValue = m_defValue;

                // Formula and function are assigned only when enabled; otherwise the fields keep
                // whatever they held before.
                if (commonPart.Formel_aktivieren == true) 
                { 
                    m_FormelString = commonPart.Formel; 
                }

                if (commonPart.PELRAVELFunktion_aktivieren == true)                    
                {
                    m_PELRAVELFunction = commonPart.PELRAVELFunktion; 
                }

				// ISO1745
				if ((deviceFamily == 0)  &&	(canonialValue.GetType() == typeof(KANALISO1745)))
				{
					// Each protocol branch needs both the family number and the matching payload
					// type; on a mismatch the protocol parameters stay unset and m_precision is
					// left unchanged.
					KANALISO1745 kanalInfo;

					kanalInfo = (KANALISO1745)canonialValue;

					// DDE ini fuellen
					this.m_ISO1745Param.fbNr = kanalInfo.Funktionsblocknummer;
					this.m_ISO1745Param.fNr  = kanalInfo.Funktionsnummer;
					this.m_ISO1745Param.code = kanalInfo.Code;
					this.m_ISO1745Param.bitNr = kanalInfo.Bit;
					this.m_ISO1745Param.iFormat = kanalInfo.B1Format;
                    this.m_ISO1745Param.Float_Int = kanalInfo.B1Format;
					this.m_ISO1745Param.pos = kanalInfo.ArrayPosition;
				    this.m_ISO1745Param.devType = commonPart.DeviceCode;
					// genaue Skalierung von Float verwenden
					if ((datatype == typeof(float)) || (datatype == typeof(float[])) ||
						(datatype == typeof(double)) || (datatype == typeof(double[])))
					{
						// Floating types get precision 1 in this branch, whereas the Modbus and
						// Profibus branches use 7.
						this.m_precision = 1;
					}
					else
					{
						this.m_precision = 0;
					}

					defValue = m_defValue;
			    }
				else if ((deviceFamily == 5) && (canonialValue.GetType() == typeof(KANALMODBUS)))
				{// MODBUS
					
					KANALMODBUS kanalInfo;

					kanalInfo = (KANALMODBUS)canonialValue;

					this.m_ModbusParam.SpeicherAdresse = kanalInfo.SpeicherAdresse;
					this.m_ModbusParam.ReadCode = kanalInfo.ReadCode;
                    this.m_ModbusParam.WriteCode = kanalInfo.WriteCode;
					this.m_ModbusParam.Bit = kanalInfo.Bit;
                    this.m_ModbusParam.Canonialtype = kanalInfo.Format;
					this.m_ModbusParam.Format = kanalInfo.Format;
					this.m_ModbusParam.NoDec = kanalInfo.NoDec;
					this.m_ModbusParam.Datentyp = kanalInfo.Datentyp;
					this.m_ModbusParam.ModbusIndex = kanalInfo.ModbusIndex;
					this.m_ModbusParam.Ident = kanalInfo.Ident;

					if (datatype == typeof(float))
					{
						this.m_precision = 7;
					}
					else
					{
						this.m_precision = 0;
					}

					defValue = m_defValue;
				}

                // This is a separate if rather than an else branch, but the family numbers differ,
                // so at most one protocol branch runs.
                if (
						(deviceFamily == 9)  &&
					    (canonialValue.GetType() == typeof(KANALPROFIBUS))
				   )
				{// PROFIBUS
					KANALPROFIBUS kanalInfo;

					kanalInfo = (KANALPROFIBUS)canonialValue;

					this.m_ProfibusParam.usMemAddr = kanalInfo.usMemAddr;
					this.m_ProfibusParam.bitNr = kanalInfo.bitNr;
					this.m_ProfibusParam.iFormat = kanalInfo.iFormat;
					this.m_ProfibusParam.NoDec = kanalInfo.NoDec;
					// Access rights become the Profibus read/write code: writable gives 1,
					// read-writable 3 and anything else 0.
					this.m_ProfibusParam.ReadWrite = (byte)((m_accessRights==accessRights.writable) ? 1 : ((m_accessRights==accessRights.readWritable) ? 3 : 0));
                    this.m_ProfibusParam.addr = this.m_Adresse;

					if ((datatype == typeof(float)) || (datatype == typeof(float[])) ||
						(datatype == typeof(double)) || (datatype == typeof(double[])))
					{
						this.m_precision = 7;
					}
					else
					{
						this.m_precision = 0;
					}

					defValue = m_defValue;
				}
                else if ((deviceFamily == 10) && (canonialValue.GetType() == typeof(Int16))
                    && ((Int16)canonialValue == 10))
                {
                    // IMPORT
                    if (datatype == typeof(double))
                    {
                        m_precision = 15;
                    }
                    else if (datatype == typeof(float))
                    {
                        m_precision = 7;
                    }
                    else
                    {
                        m_precision = 0;
                    }

                    defValue = m_defValue;
                    // Family 10 items with a matching payload are Good at once instead of waiting
                    // for initial data.
                    m_quality = Quality.Good;
                }
                
                if ((deviceFamily == 12) || (deviceFamily == 16))
                {
                    if (canonialValue.GetType() == typeof(KANALOPC))
                    {// OPCServer
                        KANALOPC kanalOPCInfo;

                        kanalOPCInfo = (KANALOPC)canonialValue;

                        this.m_OpcParam.OPCItem = kanalOPCInfo.OPCItem;

                        // Precision depends on the type: 15 for double, 7 for float and 0
                        // otherwise, as in the family 10 branch.
                        if (datatype == typeof(double))
                        {
                            m_precision = 15;
                        }
                        else if (datatype == typeof(float))
                        {
                            m_precision = 7;
                        }
                        else
                        {
                            m_precision = 0;
                        }

                        defValue = m_defValue;
                    }
                }

                if ((deviceFamily == 999) && (canonialValue.GetType() == typeof(Int16))
                    && ((Int16)canonialValue == 999))
                {
                    // Family 999 with a matching payload switches the stored data type to String
                    // and uses an empty string as the default; the final conversion below still
                    // uses the local datatype.
                    m_datatype = typeof(String);
                    m_precision = 0;
                    defValue = "";
                }

			}
			else
			{
                return null;
			}
         
            // Deactivated items are still fully loaded, but among them only OPC items return a
            // default value.
            if ((m_active == false) && (OpcItem == false))
                return null;

            // check for array.
            Object defaultValue = null;

            // Array types get a 128-element array filled with the scalar default, which is then
            // converted as a whole to the array type.
            if (datatype.IsArray)
            {
                Object source = defValue;
                Object[] destination = new Object[128];

                for (int ii = 0; ii < 128; ii++)
                {
                    destination[ii] = source;
                }

                defValue = destination;
            }

            defaultValue = Opc.Convert.ChangeType(defValue, datatype);

            // ready.
            return defaultValue;
        }

        /// <summary>
        /// akt. Scanrate für Geraet und ueb. Scanrate in unschaedlichen wert umwandeln
        /// </summary>
        /// <param name="ReqSamplingRate">erwuenschte Scanrate</param>        
        /// <returns>zugelaessige Samplingrate</returns>
        private int GetAccurateScanrateForDevice(int ReqSamplingRate, Int16 nDevFamily)
        {
            // Returns the requested rate raised to a per-family minimum: 1 for families 10 and 5,
            // ENGINEERINGUNITS for 0, 10 for 12 and 16, and 5 for 9. Example: a request of 3 for
            // family 12 returns 10, and a request of 250 returns 250.
            int maxScan = 1;    
                        
            switch (nDevFamily)
            { 
                case 10:
                    if (ReqSamplingRate < 1) 
                    {
                        return 1;
                    }
                    else
                    {
                        return ReqSamplingRate;
                    }
                case 0: // ISO1745
                    if (ReqSamplingRate < ENGINEERINGUNITS)
                    {
                        return (int)ENGINEERINGUNITS;
                    }
                    else
                    {
                        return ReqSamplingRate;
                    }
                case 5: // MODBUS
                    if (ReqSamplingRate < 1)
                    {
                        return 1;
                    }
                    else
                    {
                        return ReqSamplingRate;
                    }
                case 12: // OPC
                case 16: // OPC
                    if (ReqSamplingRate < 10)
                    {
                        return 10;
                    }
                    else
                    {
                        return ReqSamplingRate;
                    }
                case 9: // PROFIBUS
                    if (ReqSamplingRate < 5)
                    {
                        return 5;
                    }
                    else
                    {
                        return ReqSamplingRate;
                    }
            }

            // Any other family falls through to here and gets 100 whatever was requested: maxScan
            // starts at 1, the second check raises it to 100, and the later checks leave it there.
            if (maxScan < 1) maxScan = 1;
            
            if (maxScan < 100) maxScan = 100;
            if (maxScan < 1) maxScan = 1;
            if (maxScan < 10) maxScan = 10;
            if (maxScan < 5) maxScan = 5;
            return maxScan;  
		 
        }

		private Type ReadType(ItemsInDatabase reader, String type)
        {
		    // Maps a schema-style type name to a CLR type, with the ARRAY_OF prefix selecting the
		    // array form; when type is null, the reader's canonical type string is used instead.
		    Boolean isArray = false;
            String TestTypeString = type;			
            String strNamespace = null;

            if (type == null)
			{
				type = reader.GetCanonialTypeString();
			}

            TestTypeString = type;
			int seperator = TestTypeString.IndexOf(":");
            
            if (type.StartsWith(ARRAY_OF))
            {
                // After the prefix only the first character is lowercased, so ARRAY_OF followed by
                // Double maps to double[]; the comparisons below are case-sensitive.
                TestTypeString = type.Substring(ARRAY_OF.Length, 1).ToLower() + type.Substring(ARRAY_OF.Length + 1);
                isArray = true;
            }

            if (TestTypeString == "byte")
			{
                // Here byte maps to the signed SByte, while unsignedByte maps to Byte.
                return (isArray) ? typeof(System.SByte[]) : typeof(System.SByte);
			}

            if (TestTypeString == "unsignedByte")
		    {
                return (isArray) ? typeof(System.Byte[]) : typeof(System.Byte);
		    }

            if (TestTypeString == "short")
			{
                return (isArray) ? typeof(System.Int16[]) : typeof(System.Int16);
			}

            if (TestTypeString == "unsignedShort")
		    {
                return (isArray) ? typeof(System.UInt16[]) : typeof(System.UInt16);
		    }

            if (TestTypeString == "int")
			{
                return (isArray) ? typeof(System.Int32[]) : typeof(System.Int32);
			}

            if (TestTypeString == "unsignedInt")
		    {
                return (isArray) ? typeof(System.UInt32[]) : typeof(System.UInt32);
		    }

            if (TestTypeString == "long")
			{
                return (isArray) ? typeof(System.Int64[]) : typeof(System.Int64);
			}

            if (TestTypeString == "unsignedLong")
		    {
                return (isArray) ? typeof(System.UInt64[]) : typeof(System.UInt64);
		    }

            if (TestTypeString == "float")
			{
                return (isArray) ? typeof(System.Single[]) : typeof(System.Single);
			}

            if (TestTypeString == "double")
		    {
                return (isArray) ? typeof(System.Double[]) : typeof(System.Double);
		    }

            if (TestTypeString == "decimal")
            {
                return (isArray) ? typeof(System.Decimal[]) : typeof(System.Decimal);
            }

            if (TestTypeString == "string")
		    {
                return (isArray) ? typeof(System.String[]) : typeof(System.String);
		    }

            if (TestTypeString == "boolean")
		    {
                return (isArray) ? typeof(System.Boolean[]) : typeof(System.Boolean);
		    }

            if (TestTypeString == "dateTime")
			{
                return (isArray) ? typeof(System.DateTime[]) : typeof(System.DateTime);
			}

            if (TestTypeString == "anyType")
		    {
                return (isArray) ? typeof(System.Object[]) : typeof(System.Object);
		    }

            if (TestTypeString == "hexBinary")
		    {
                // hexBinary is kept as a string rather than turned into bytes.
                return (isArray) ? typeof(System.String[]) : typeof(System.String);
		    }
            
            if (strNamespace == "http://www.w3.org/2001/XMLSchema")
			{
				return null;
			}

            // custom type.
		    return typeof(System.Object[]);
        }
  
        public ResultID ValidatePropertyID(PropertyID propertyID, accessRights accessRequired)
        {
            // Checks a property ID against this item's access rights and EU type, and returns S_OK
            // or the DA error that Write passes back.
            switch (propertyID.Code)
            {
                case 2:
                case 3:
                case 4:
                    {
                        // For these codes an item that is read-writable, or whose rights equal the
                        // request, passes. Otherwise a read request gets E_WRITEONLY and a write
                        // request E_READONLY, and any other requested access falls through to
                        // S_OK.
                        if (m_accessRights != accessRights.readWritable && m_accessRights != accessRequired)
                        {
                            switch (accessRequired)
                            {
                                case accessRights.readable:  { return ResultID.Da.E_WRITEONLY; }
                                case accessRights.writable:  { return ResultID.Da.E_READONLY;  }
                            }
                        }
                    }
					break;
				case 102:
				case 103:
				case 104:
				case 105:
                case 5001:
                case 5002:
                case 5003:
				{
					// Limit and range properties exist only for analog items; an enumerated item
					// gets E_INVALID_PID.
					if (this.m_euType != euType.analog)
					{
						return ResultID.Da.E_INVALID_PID;
					}
					break;
				}

                case 109:
				case 110:
				case 111:
					{
					    // These can be read but never written.
					    if (accessRequired == accessRights.writable)
						{
						    return ResultID.Da.E_READONLY;
						}
						break;
					}

				case 1:
				case 5:
				case 6:
				case 7:
				case 8:
				case 100:
				case 101:
				case 5004:
				case 5005:
				case 5006:
				case 5007:
				case 5008:
				case 5009:
				case 5010:
				case 5011:
				case 5012:
				case 5013:
				case 5014:
				case 5015:
				case 5016:
				case 5017:
				case 5018:
				case 5019:
				case 5020:
				case 5021:
				case 5022:
				case 5023:
					// Listed codes are accepted without checks; Write itself decides which of them
					// are read-only.
					break;

				default:
				{
					// Unlisted codes must be custom properties already present in m_properties.
					if (!this.m_properties.Contains(propertyID)) 
					{
						return ResultID.Da.E_INVALID_PID;
					}
					break;
				}
            }

            return ResultID.S_OK;
		}
    }
}
