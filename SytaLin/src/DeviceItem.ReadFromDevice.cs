/*
 * Reads the current measured values of a group of device items under the item's lock and reports
 * one OPC DA quality for the whole group. Control goes first to the special engineering-tool and
 * programmer item handlers, then to the test-mode source, and otherwise to a switch on the first
 * parameter's device family. Each branch builds a protocol-specific request array, calls the
 * interface object held in ifcParam.ComClass, and copies the results back into retValues by
 * position. On a failed read, each slot gets its parameter's default value, the quality carries
 * failure and vendor bits, and a line goes to the cache's log file. Exceptions raised during the
 * device read itself are logged and not passed on.
 */
namespace SytaLin
{
    using System;
    using VeltaRen;

    public partial class DeviceItem
    {
        /// <summary>
        /// Fills retValues in place, one slot per parameter at the same index, and returns the
        /// quality for the group. The number of existing entries in retValues sets how many items
        /// are read, so the caller must size the list before calling. parameters must hold at least
        /// that many entries. Device family, interface object and sampling rate all come from
        /// parameters[0], so the group must share one family and one interface. retTimestamps is
        /// only assigned in the OPC client branch; every other branch leaves the caller's object
        /// unchanged.
        /// </summary>
        private Opc.Da.Quality GetMeasValuesFromDevice(ref System.Collections.ArrayList retValues, ref object retTimestamps, DeviceItem.Parameters[] parameters)
        {
            // Starts as Bad, so any path that leaves the switch without setting a result reports a
            // bad quality.
            Opc.Da.Quality tResult = new Opc.Da.Quality(Opc.Da.qualityBits.bad);
            byte testmode;
            ISO1745READWRITE[] iso_readwrite;
            float[] isoarr_vals;
            long iso_rc;
            int i;
            ISO1745 tiso1745;
            int i_2;
            int i_3;
            int i_4;
            READWRITE[] tmodbus_parameters;
            float[] tmodbus_values;
            object[] tmodbus_values_object;
            long tmodbus_rc;
            int i_5;
            Modbus tmodbus;
            int iTempFormat;
            int i_6;
            int i_7;
            int i_8;
            int i_9;
            Opc.Da.ItemValue[] I_value;
            int i_11;
            MSIOPCClientDLL tOpc;
            int  rate;
            string   szOpcItem ;
            string[] OPCItems;
            object[] defvalue;
            System.DateTime[] upd;
            int i_12;
            int i_13;
            VeltaRen.PROFIBUSREADWRITE[] Prof_Read;
            float[] Prof_values;
            long Prof_rc;
            int i_14;
            VeltaRen.Profibus tProf;
            int i_15;
            int i_16;
            Opc.Da.Quality tTemp;
            // Holds the lock object used for Enter, so the finally block releases the same object
            // even if this.thisLock is reassigned while the read is running.
            object thisLock_res;

            // Reads of the same item are serialized on thisLock, and the lock is held for the
            // whole device round trip. A slow or timing-out device therefore blocks other callers
            // on this item until it returns.
            System.Threading.Monitor.Enter(thisLock_res = this.thisLock);
            try
            {
                // Set before any branch runs, so the flag is true even when the read that follows
                // fails or throws.
                this.m_FirstReadDone = true;

                // The special engineering-tool and programmer items are checked in this order, and
                // at most one of them is handled. A returned VendorBits of 255 means the handler
                // did not produce a final result, so control falls through to the normal device
                // read below. Any other value is returned as it stands.
                if (CheckForSpecialEngToolItem())
                {
                    Opc.Da.Quality tWork1 = ReadingSpecialEngToolItem(ref retValues, parameters);

                    if (tWork1.VendorBits != 255)
                    {
                        tTemp = tWork1;
                        return tTemp;
                    }
                }
                else if (CheckForProgrammerItem())
                {
                    Opc.Da.Quality tWork1 = ReadProgrammerItem(ref retValues, parameters);

                    if (tWork1.VendorBits != 255)
                    {
                        tTemp = tWork1;
                        return tTemp;
                    }
                }
                // From here the default result is the stock Bad quality. A family that matches no
                // case, or an exception caught below, returns this value.
                tResult.VendorBits = 0;
                tResult = Opc.Da.Quality.Bad;

                // Only this inner block is guarded by the catch. Exceptions from the special-item
                // handlers above propagate to the caller, with the lock still released by the
                // outer finally.
                try
                {
                    // Test mode 1 bypasses every device and interface, taking the values and
                    // quality from GetTestModeMeasValues instead.
                    testmode = m_cache.ConfigServer.Testmode;

                    if (testmode == 1)
                    {
                        tResult = GetTestModeMeasValues(ref retValues, parameters);
                        return tResult;
                    }

                    // The family of the first parameter decides the protocol for the whole group.
                    // Items of other families in the same call are read as if they belonged to
                    // this family.
                    switch (parameters[0].DeviceFamily)
                    {
                        case (short)Cache.DeviceFamilies.ISO1745:
                            // The request and result arrays are sized from retValues.Count. A
                            // request array of structs starts with every field zeroed, so any
                            // field not set below is sent as zero.
                            iso_readwrite = new ISO1745READWRITE[retValues.Count];
                            isoarr_vals = new float[retValues.Count];
                            iso_rc = 0;

                            // The comparison is on the exact runtime type, so an interface object
                            // of a subclass of ISO1745 is also treated as a configuration error.
                            // Defaults are filled into every slot before returning.
                            if (parameters[0].ifcParam.ComClass.GetType() != typeof(ISO1745))
                            {
                                for (i = 0; i < retValues.Count; i++)
                                {
                                    // ChangeValue converts the configured default to the target
                                    // type, and the cast to float is what the slot then holds.
                                    retValues[i] = (float)ChangeValue(parameters[i].DefValue, typeof(float));
                                }

                                tResult = Opc.Da.Quality.Bad;
                                tResult.QualityBits = Opc.Da.qualityBits.badConfigurationError;

                                return tResult;
                            }
                            tiso1745 = (ISO1745)parameters[0].ifcParam.ComClass;

                            // A single item is sent with all of its own settings, including
                            // Float_Int and pos, before pos may be recomputed below.
                            if (retValues.Count == 1)
                            {
                                iso_readwrite[0].addr = parameters[0].Adresse;
                                iso_readwrite[0].bitNr = parameters[0].iso1745.bitNr;
                                iso_readwrite[0].code = parameters[0].iso1745.code;
                                iso_readwrite[0].fbNr = parameters[0].iso1745.fbNr;
                                iso_readwrite[0].fNr = parameters[0].iso1745.fNr;
                                iso_readwrite[0].Float_Int = parameters[0].iso1745.Float_Int;
                                iso_readwrite[0].pos = parameters[0].iso1745.pos;
                                iso_readwrite[0].vod = 0;
                                iso_readwrite[0].devType = parameters[0].iso1745.devType;

                                // For codes below 176, pos is derived from the low four bits of
                                // the code instead of the configured position. Example: code 83
                                // (0x53) gives 3, decremented to pos 2. Code 80 (0x50) gives 0,
                                // which maps to pos 4.
                                if (iso_readwrite[0].code < 176)
                                {
                                    iso_readwrite[0].pos = (short)(iso_readwrite[0].code & 15);

                                    if (iso_readwrite[0].pos == 0)
                                    {
                                        iso_readwrite[0].pos = 4;
                                    }
                                    else
                                    {
                                        iso_readwrite[0].pos--;
                                    }
                                    // The fourth argument to ReadData differs by case: 0 for a
                                    // single item with a code below 176, 1 for a block of such
                                    // items, and 3 for codes of 176 and above.
                                    iso_rc = tiso1745.ReadData(iso_readwrite, ref isoarr_vals, 1, 0, false);
                                }
                                else
                                {
                                    iso_rc = tiso1745.ReadData(iso_readwrite, ref isoarr_vals, 1, 3, false);
                                }
                                // Any nonzero return code is a failure. The slot gets the default
                                // value and the quality is classified below.
                                if (iso_rc != 0)
                                {
                                    retValues[0] = (float)ChangeValue(parameters[0].DefValue, typeof(float));

                                    tResult = Opc.Da.Quality.Bad;

                                    // A timeout, or the last-FBP error on the USB line, is
                                    // reported as a communication failure using the timeout code's
                                    // vendor bits. With the CIF protocol, codes at or above
                                    // CIFNOERROR also count as communication failures. Everything
                                    // else is treated as a device failure.
                                    if (iso_rc == (long)ISO1745Errors.ISO1745RC_TIMEOUTERR ||
                                        (iso_rc == (long)ISO1745Errors.ISO1745_LASTFBPERROR
                                        && tiso1745.m_LineId == (int)ISO1745Data.Interface_WP_USB))
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits((long)ISO1745Errors.ISO1745RC_TIMEOUTERR);
                                    }
                                    else if (parameters[0].ifcParam.Protokoll == (int)Cache.MessageArtProtokolls.CIF
                                        && iso_rc >= (long)COMMERRORS.CIFCOMMERROR.CIFNOERROR)
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits(iso_rc);
                                    }
                                    else
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits(iso_rc);
                                    }
                                    // The vendor bits are set again from the raw return code after
                                    // the classification above. For a single read, the quality
                                    // bits therefore differ between the cases while the vendor
                                    // bits always reflect iso_rc.
                                    tResult.VendorBits = COMMERRORS.VendorBits(iso_rc);
                                    // The log entry names only the first parameter's address and
                                    // function block, which is enough here because a single item
                                    // is being read.
                                    m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error, "ISO1745-RC: " + iso_rc + " (Addr:" + parameters[0].Adresse + " ; FB:" + parameters[0].iso1745.fbNr + " )");
                                }
                                else
                                {
                                    // The device returns floats, so a successful ISO1745 read
                                    // always stores float values in retValues.
                                    retValues[0] = isoarr_vals[0];

                                    tResult = new Opc.Da.Quality(Opc.Da.qualityBits.good);
                                }
                            }
                            else //more than 1 values
                            {
                                // For a block read, every request uses the first parameter's
                                // address, so all items must sit on the same device. Code, bit,
                                // function and block numbers still come from each item's own
                                // parameter.
                                for (i_2 = 0; i_2 < retValues.Count; i_2++)
                                {
                                    iso_readwrite[i_2].addr = parameters[0].Adresse;
                                    iso_readwrite[i_2].bitNr = parameters[i_2].iso1745.bitNr;
                                    iso_readwrite[i_2].code = parameters[i_2].iso1745.code;
                                    iso_readwrite[i_2].fbNr = parameters[i_2].iso1745.fbNr;
                                    iso_readwrite[i_2].fNr = parameters[i_2].iso1745.fNr;
                                    iso_readwrite[i_2].vod = 0;
                                    iso_readwrite[i_2].devType = parameters[i_2].iso1745.devType;

                                    // The position rule is chosen from the first entry's code, not
                                    // from each entry's own code.
                                    if (iso_readwrite[0].code < 176)
                                    {
                                        iso_readwrite[i_2].pos = (short)(iso_readwrite[i_2].code & 15);

                                        if (iso_readwrite[i_2].pos == 0)
                                        {
                                            iso_readwrite[i_2].pos = 4;
                                        }
                                        else
                                        {
                                            iso_readwrite[i_2].pos--;
                                        }
                                    }
                                    else
                                    {
                                        // Float_Int and the configured pos are copied only in this
                                        // branch. In the code-below-176 branch, Float_Int stays
                                        // zero from the array's creation.
                                        iso_readwrite[i_2].Float_Int = parameters[i_2].iso1745.Float_Int;
                                        iso_readwrite[i_2].pos = parameters[i_2].iso1745.pos;
                                    }
                                }

                                // The read mode for the whole block is taken from the first
                                // entry's code, matching the per-entry choice made in the loop
                                // above.
                                if (iso_readwrite[0].code < 176)
                                {
                                    iso_rc = tiso1745.ReadData(iso_readwrite, ref isoarr_vals, (short)retValues.Count, 1, false);
                                }
                                else
                                {
                                    iso_rc = tiso1745.ReadData(iso_readwrite, ref isoarr_vals, (short)retValues.Count, 3, false);
                                }

                                // A failed block read affects all items together: every slot gets
                                // its own default value and the group shares one bad quality.
                                if (iso_rc != 0)
                                {
                                    for (i_3 = 0; i_3 < retValues.Count; i_3++)
                                    {
                                        retValues[i_3] = (float)ChangeValue(parameters[i_3].DefValue, typeof(float));
                                    }

                                    tResult = Opc.Da.Quality.Bad;
                                    // Same classification as the single-item path, except that the
                                    // vendor bits chosen here are kept because nothing overwrites
                                    // them afterwards.
                                    if (iso_rc == (long)ISO1745Errors.ISO1745RC_TIMEOUTERR ||
                                        (iso_rc == (long)ISO1745Errors.ISO1745_LASTFBPERROR
                                            && tiso1745.m_LineId == (int)ISO1745Data.Interface_WP_USB))
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits((long)ISO1745Errors.ISO1745RC_TIMEOUTERR);
                                    }
                                    else if (parameters[0].ifcParam.Protokoll == (int)Cache.MessageArtProtokolls.CIF
                                        && iso_rc >= (long)COMMERRORS.CIFCOMMERROR.CIFNOERROR)
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits(iso_rc);
                                    }
                                    else
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits(iso_rc);
                                    }
                                    m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error, "ISO1745-Blockread-RC: " + iso_rc + " (Addr:" + parameters[0].Adresse + " ; FB:" + parameters[0].iso1745.fbNr + " )");
                                }
                                else
                                {
                                    // Results are copied by index, so isoarr_vals[k] must
                                    // correspond to the request at iso_readwrite[k].
                                    for (i_4 = 0; i_4 < retValues.Count; i_4++)
                                    {
                                        retValues[i_4] = isoarr_vals[i_4];
                                    }
                                    tResult = new Opc.Da.Quality(Opc.Da.qualityBits.good);
                                }
                            }
                            break;

                        case (short)Cache.DeviceFamilies.Modbus:
                            tmodbus_parameters = new READWRITE[retValues.Count];
                            tmodbus_values = new float[retValues.Count];
                            tmodbus_values_object = new object[retValues.Count];
                            tmodbus_rc = 0;

                            // As with ISO1745, only an interface object whose exact type is Modbus
                            // is accepted; anything else fills in defaults and returns a
                            // configuration error.
                            if (parameters[0].ifcParam.ComClass.GetType() != typeof(Modbus))
                            {
                                for (i_5 = 0; i_5 < retValues.Count; i_5++)
                                {
                                    retValues[i_5] = (float)ChangeValue(parameters[i_5].DefValue, typeof(float));
                                }

                                tResult = Opc.Da.Quality.Bad;
                                tResult.QualityBits = Opc.Da.qualityBits.badConfigurationError;

                                return tResult;
                            }
                            tmodbus = (Modbus)parameters[0].ifcParam.ComClass;

                            if (retValues.Count == 1)
                            {
                                tmodbus_parameters[0].addr = parameters[0].Adresse;
                                tmodbus_parameters[0].rFunc = parameters[0].modbus.ReadCode;
                                tmodbus_parameters[0].wFunc = parameters[0].modbus.WriteCode;
                                tmodbus_parameters[0].memAddr = parameters[0].modbus.SpeicherAdresse;
                                tmodbus_parameters[0].iFormat = parameters[0].modbus.Canonialtype;

                                // With the new format, the register count depends on the low four
                                // bits of the canonical type. Values 0 to 3 need one word, 4 to 6
                                // need two, and 7 to 15 need four. Example: type 0x25 gives 5, so
                                // 2 words. Type 0x18 gives 8, so 4 words.
                                if (m_cache.m_bOldModbusFormat == false)
                                {
                                    iTempFormat = tmodbus_parameters[0].iFormat & 15;

                                    if (iTempFormat < 4)
                                    {
                                        tmodbus_parameters[0].noWords = 1;
                                    }
                                    else if (iTempFormat < 7)
                                    {
                                        tmodbus_parameters[0].noWords = 2;
                                    }
                                    else
                                    {
                                        tmodbus_parameters[0].noWords = 4;
                                    }
                                }
                                else
                                {
                                    // The old format only tells one-word and two-word values
                                    // apart. Types above BYTE need two words, except BYTE_HI,
                                    // which stays at one word.
                                    tmodbus_parameters[0].noWords = (short)(tmodbus_parameters[0].iFormat > (int)Cache.MODBUSCanonicalFormats.BYTE
                                        && tmodbus_parameters[0].iFormat != (int)Cache.MODBUSCanonicalFormats.BYTE_HI
                                            ? 2 : 1);
                                }
                                tmodbus_parameters[0].Bit = parameters[0].modbus.Bit;

                                // For coil and input-status reads, the word count is replaced by a
                                // bit count taken from Bit, and Bit is then cleared. Example: Bit
                                // 8 reads 8 bits. Bit 0 reads a full 16.
                                if (tmodbus_parameters[0].rFunc == (byte)Cache.ModbusFuncCodes.ModbusReadCoilStatus
                                    || tmodbus_parameters[0].rFunc == (byte)Cache.ModbusFuncCodes.ModbusReadInputStatus)
                                {
                                    if (tmodbus_parameters[0].Bit > 0)
                                    {
                                        tmodbus_parameters[0].noWords = tmodbus_parameters[0].Bit;
                                    }
                                    else
                                    {
                                        tmodbus_parameters[0].noWords = 16;
                                    }
                                    tmodbus_parameters[0].Bit = 0;
                                }

                                tmodbus_parameters[0].NoDec = parameters[0].modbus.NoDec;
                                tmodbus_parameters[0].Datentyp = parameters[0].modbus.Datentyp;
                                tmodbus_parameters[0].IdentNo = parameters[0].modbus.Ident;
                                tmodbus_parameters[0].Index = parameters[0].modbus.ModbusIndex;

                                // Function code 23 always goes through BlockRead with float
                                // results. Other codes use ReadData with floats in the old format
                                // and ReadDataNew with untyped objects in the new format.
                                if (m_cache.m_bOldModbusFormat == true)
                                {
                                    if (tmodbus_parameters[0].rFunc != 23)
                                    {
                                        tmodbus_rc = tmodbus.ReadData( tmodbus_parameters[0], ref tmodbus_values, (short)retValues.Count, false );
                                    }
                                    else
                                    {
                                        tmodbus_rc = tmodbus.BlockRead( tmodbus_parameters, ref tmodbus_values, (short)retValues.Count, false );
                                    }
                                }
                                else
                                {
                                    if (tmodbus_parameters[0].rFunc != 23)
                                    {
                                        tmodbus_rc = tmodbus.ReadDataNew( tmodbus_parameters[0], ref tmodbus_values_object, (short)retValues.Count, false);
                                    }
                                    else
                                    {
                                        tmodbus_rc = tmodbus.BlockRead( tmodbus_parameters, ref tmodbus_values, (short)retValues.Count, false);
                                    }
                                }

                                // The Modbus path checks the return code against the ISO1745
                                // timeout and last-FBP codes. It has no CIF case, so every other
                                // code is reported as a device failure.
                                if (tmodbus_rc != 0)
                                {
                                    retValues[0] = (float)ChangeValue(parameters[0].DefValue, typeof(float));

                                    tResult = Opc.Da.Quality.Bad;

                                    if (tmodbus_rc == (long)ISO1745Errors.ISO1745RC_TIMEOUTERR ||
                                        (tmodbus_rc == (long)ISO1745Errors.ISO1745_LASTFBPERROR
                                        && tmodbus.m_LineId == (int)ISO1745Data.Interface_WP_USB))
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits((long)ISO1745Errors.ISO1745RC_TIMEOUTERR);
                                    }  
                                    else
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits(tmodbus_rc);
                                    }

                                    // The log line follows the addressing used by the request: a
                                    // memory address for ordinary function codes, and ident and
                                    // index for code 23.
                                    if(tmodbus_parameters[0].rFunc != 23)
                                    {
                                        m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error, "Modbus-RC: " + tmodbus_rc + " (Addr:" + parameters[0].Adresse + " ; MemAddr:" + parameters[0].modbus.SpeicherAdresse + " )" );
                                    }
                                    else
                                    {
                                        m_cache.AddMessageToLogFile( (short)Cache.AMELDUNGSARTEN.Error, "Modbus-RC: " + tmodbus_rc + " (Addr:" + parameters[0].Adresse + " ; Ident:" + parameters[0].modbus.Ident + " ; Index:" + parameters[0].modbus.ModbusIndex + " )" );
                                    }
                                }
                                else
                                {
                                    // The result array to copy from must match the read call used
                                    // above. Floats come from the old format and from function
                                    // code 23; objects come from ReadDataNew.
                                    if (m_cache.m_bOldModbusFormat == true || tmodbus_parameters[0].rFunc == 23)
                                    {
                                        retValues[0] = tmodbus_values[0];
                                    }
                                    else
                                    {
                                        retValues[0] = tmodbus_values_object[0];
                                    }

                                    tResult = new Opc.Da.Quality(Opc.Da.qualityBits.good);
                                }
                            }
                            else //more than 1 values
                            {
                                // Each item keeps its own slave address here, unlike the ISO1745
                                // block, which sends the first item's address for every entry.
                                for (i_6 = 0; i_6 < retValues.Count; i_6++)
                                {
                                    tmodbus_parameters[i_6].addr = parameters[i_6].Adresse;
                                    tmodbus_parameters[i_6].rFunc = parameters[i_6].modbus.ReadCode;
                                    tmodbus_parameters[i_6].wFunc = parameters[i_6].modbus.WriteCode;
                                    tmodbus_parameters[i_6].memAddr = parameters[i_6].modbus.SpeicherAdresse;
                                    tmodbus_parameters[i_6].iFormat = parameters[i_6].modbus.Canonialtype;
                                    
                                    if (m_cache.m_bOldModbusFormat == false)
                                    {
                                        iTempFormat = tmodbus_parameters[i_6].iFormat & 15;

                                        if (iTempFormat < 4)
                                        {
                                            tmodbus_parameters[i_6].noWords = 1;
                                        }
                                        else if (iTempFormat < 7)
                                        {
                                            tmodbus_parameters[i_6].noWords = 2;
                                        }
                                        else
                                        {
                                            tmodbus_parameters[i_6].noWords = 4;
                                        }
                                    }
                                    else
                                    {
                                        tmodbus_parameters[i_6].noWords = (short)(tmodbus_parameters[i_6].iFormat > (int)Cache.MODBUSCanonicalFormats.BYTE
                                            && tmodbus_parameters[i_6].iFormat != (int)Cache.MODBUSCanonicalFormats.BYTE_HI
                                            ? 2 : 1);
                                    }
                                    tmodbus_parameters[i_6].Bit = parameters[i_6].modbus.Bit;

                                    if (tmodbus_parameters[i_6].rFunc == (byte)Cache.ModbusFuncCodes.ModbusReadCoilStatus
                                        || tmodbus_parameters[i_6].rFunc == (byte)Cache.ModbusFuncCodes.ModbusReadInputStatus)
                                    {
                                        if (tmodbus_parameters[i_6].Bit > 0)
                                        {
                                            tmodbus_parameters[i_6].noWords = tmodbus_parameters[i_6].Bit;
                                        }
                                        else
                                        {
                                            tmodbus_parameters[i_6].noWords = 16;
                                        }
                                        tmodbus_parameters[i_6].Bit = 0;
                                    }

                                    tmodbus_parameters[i_6].NoDec = parameters[i_6].modbus.NoDec;
                                    tmodbus_parameters[i_6].Datentyp = parameters[i_6].modbus.Datentyp;
                                    tmodbus_parameters[i_6].IdentNo = parameters[i_6].modbus.Ident;
                                    tmodbus_parameters[i_6].Index = parameters[i_6].modbus.ModbusIndex;
                                }

                                // The choice between a multi-read and BlockRead depends only on
                                // the first item's read function code, so a group mixing code 23
                                // with other codes is read entirely one way.
                                if (m_cache.m_bOldModbusFormat == true)
                                {
                                    if (tmodbus_parameters[0].rFunc != 23)
                                    {
                                        tmodbus_rc = tmodbus.ReadMultiData(tmodbus_parameters, ref tmodbus_values, (short)retValues.Count, false);
                                    }
                                    else
                                    {
                                        tmodbus_rc = tmodbus.BlockRead(tmodbus_parameters, ref tmodbus_values, (short)retValues.Count, false);
                                    }
                                }
                                else
                                {
                                    if (tmodbus_parameters[0].rFunc != 23)
                                    {
                                        tmodbus_rc = tmodbus.ReadMultiDataNew(tmodbus_parameters, ref tmodbus_values_object, (short)retValues.Count, false);
                                    }
                                    else
                                    {
                                        tmodbus_rc = tmodbus.BlockRead(tmodbus_parameters, ref tmodbus_values, (short)retValues.Count, false);
                                    }
                                }

                                // A failed multi-read fills every slot with its default value. The
                                // log line still describes only the first parameter's addressing.
                                if (tmodbus_rc != 0)
                                {
                                    for (i_7 = 0; i_7 < retValues.Count; i_7++)
                                    {
                                        retValues[i_7] = (float)ChangeValue(parameters[i_7].DefValue, typeof(float));
                                    }

                                    tResult = new Opc.Da.Quality(Opc.Da.qualityBits.bad);

                                    if (tmodbus_rc == (long)ISO1745Errors.ISO1745RC_TIMEOUTERR ||
                                        (tmodbus_rc == (long)ISO1745Errors.ISO1745_LASTFBPERROR
                                        && tmodbus.m_LineId == (int)ISO1745Data.Interface_WP_USB))
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits((long)ISO1745Errors.ISO1745RC_TIMEOUTERR);
                                    }
                                    else
                                    {
                                        tResult.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
                                        tResult.VendorBits = COMMERRORS.VendorBits(tmodbus_rc);
                                    }

                                    if (tmodbus_parameters[0].rFunc != 23)
                                    {
                                        m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error, "Modbus-RC: " + tmodbus_rc + " (Addr:" + parameters[0].Adresse + " ; MemAddr:" + parameters[0].modbus.SpeicherAdresse + " )");
                                    }
                                    else
                                    {
                                        m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error, "Modbus-RC: " + tmodbus_rc + " (Addr:" + parameters[0].Adresse + " ; Ident:" + parameters[0].modbus.Ident + " ; Index:" + parameters[0].modbus.ModbusIndex + " )");
                                    }
                                }
                                else
                                {
                                    // The check on format and function code is repeated for each
                                    // slot, but it only depends on shared settings, so every slot
                                    // is read from the same array.
                                    for (i_8 = 0; i_8 < retValues.Count; i_8++)
                                    {
                                        if (m_cache.m_bOldModbusFormat == true || tmodbus_parameters[0].rFunc == 23)
                                        {
                                            retValues[i_8] = tmodbus_values[i_8];
                                        }
                                        else
                                        {
                                            retValues[i_8] = tmodbus_values_object[i_8];
                                        }                                   
                                    }

                                    tResult = new Opc.Da.Quality(Opc.Da.qualityBits.good);
                                }
                            }
                            break;

                        // This family takes its value from the item's stored m_value and does not
                        // contact any device. A missing formula string is treated as a
                        // configuration error, and the default is stored as a double, not a float.
                        case 10:
                            if (m_FormelString == null)
                            {
                                tResult = Opc.Da.Quality.Bad;
                                tResult.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                                retValues[0] = (double)ChangeValue(parameters[0].DefValue, typeof(double));

                                return tResult;
                            }
                            retValues[0] = m_value;
                            tResult = Opc.Da.Quality.Good;
                            break;

                        case 12:
                        case 16:
                            // Families 12 and 16 both read through the OPC client object. An
                            // interface of any other type fills defaults and returns a
                            // configuration error.
                            if (parameters[0].ifcParam.ComClass.GetType() == typeof(MSIOPCClientDLL))
                            {
                                tOpc = (MSIOPCClientDLL)parameters[0].ifcParam.ComClass;
                                rate = parameters[0].SamplingRate;

                                if (retValues.Count == 1)
                                {
                                    szOpcItem = parameters[0].opc.OPCItem;
                                    I_value = new Opc.Da.ItemValue[1];

                                    I_value[0] = new Opc.Da.ItemValue();
                                    // The client's returned item value supplies the value, quality
                                    // and optional timestamp for the single slot. The timestamp is
                                    // returned as a boxed DateTime, or null when the server gave
                                    // none.
                                    I_value[0] = tOpc.ReadMeasValue(rate, szOpcItem, parameters[0].DefValue);

                                    retValues[0] = I_value[0].Value;
                                    if (I_value[0].TimestampSpecified)
                                    {
                                        retTimestamps = I_value[0].Timestamp;
                                    }
                                    else
                                    {
                                        retTimestamps = null;
                                    }
                                    tResult = I_value[0].Quality;
                                }
                                else // more than 1 OPC-items
                                {
                                    // For several items, retTimestamps becomes a DateTime array
                                    // parallel to retValues, with DateTime.MinValue in each slot
                                    // where the server supplied no timestamp.
                                    OPCItems = new string[retValues.Count];
                                    defvalue = new object[retValues.Count];
                                    upd = new System.DateTime[retValues.Count];
                                    I_value = new Opc.Da.ItemValue[retValues.Count];

                                    for (i_11 = 0; i_11 < retValues.Count; i_11++)
                                    {
                                        OPCItems[i_11] = parameters[i_11].opc.OPCItem;
                                        I_value[i_11] = new Opc.Da.ItemValue();
                                        defvalue[i_11] = parameters[i_11].DefValue;
                                        upd[i_11] = System.DateTime.MinValue;
                                    }

                                    // The returned array is assumed to match OPCItems by index and
                                    // to have at least retValues.Count entries.
                                    I_value = tOpc.ReadMeasValue(rate, OPCItems, defvalue);

                                    for (i_12 = 0; i_12 < retValues.Count; i_12++)
                                    {
                                        retValues[i_12] = I_value[i_12].Value;
                                        if (I_value[i_12].TimestampSpecified)
                                        {
                                            upd[i_12] = I_value[i_12].Timestamp;
                                        }
                                    }
                                    retTimestamps = upd;
                                    // The whole group reports the first item's quality, even if
                                    // other items came back with a different quality.
                                    tResult = I_value[0].Quality;
                                }
                            }
                            else
                            {
                                for (i_9 = 0; i_9 < retValues.Count; i_9++)
                                {
                                    retValues[i_9] = (float)ChangeValue(parameters[i_9].DefValue, typeof(float));
                                }

                                tResult = Opc.Da.Quality.Bad;
                                tResult.QualityBits = Opc.Da.qualityBits.badConfigurationError;

                                return tResult;
                            }
                            break;

                        // The Profibus branch always builds one request per item and makes one
                        // ReadData call, with no separate single-item path.
                        case (short)Cache.DeviceFamilies.PROFIBUS:
                            Prof_Read = new VeltaRen.PROFIBUSREADWRITE[retValues.Count];
                            Prof_values = new float[retValues.Count];
                            Prof_rc = 0;

                            // Again, only an interface object whose exact type is Profibus is
                            // accepted; anything else fills in defaults and returns a
                            // configuration error.
                            if (parameters[0].ifcParam.ComClass.GetType() != typeof(VeltaRen.Profibus))
                            {
                                for (i_13 = 0; i_13 < retValues.Count; i_13++)
                                {
                                    retValues[i_13] = (float)ChangeValue(parameters[i_13].DefValue, typeof(float));
                                }

                                tResult = Opc.Da.Quality.Bad;
                                tResult.QualityBits = Opc.Da.qualityBits.badConfigurationError;

                                return tResult;
                            }
                            tProf = (VeltaRen.Profibus)parameters[0].ifcParam.ComClass;

                            for (i_14 = 0; i_14 < retValues.Count; i_14++)
                            {
                                Prof_Read[i_14].addr = parameters[i_14].Adresse;
                                Prof_Read[i_14].bitNr = parameters[i_14].profibus.bitNr;
                                Prof_Read[i_14].usMemAddr = parameters[i_14].profibus.usMemAddr;
                                Prof_Read[i_14].iFormat = parameters[i_14].profibus.iFormat;
                                Prof_Read[i_14].NoDec = parameters[i_14].profibus.NoDec;
                                Prof_Read[i_14].ReadWrite = parameters[i_14].profibus.ReadWrite;
                            }
                            Prof_rc = tProf.ReadData(Prof_Read, ref Prof_values, (short)retValues.Count, false);

                            // Only a timeout counts as a communication failure; every other
                            // nonzero code is a device failure. The vendor bits always come from
                            // the raw return code.
                            if (Prof_rc != 0)
                            {
                                for (i_15 = 0; i_15 < retValues.Count; i_15++)
                                {
                                    retValues[i_15] = (float)ChangeValue(parameters[i_15].DefValue, typeof(float));
                                }

                                tResult = Opc.Da.Quality.Bad;

                                if (Prof_rc == (long)Profibus.ProfibusError.ProfiTimeOut)
                                {
                                    tResult.QualityBits = Opc.Da.qualityBits.badCommFailure;
                                }
                                else
                                {
                                    tResult.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
                                }
                                tResult.VendorBits = COMMERRORS.VendorBits(Prof_rc);
                                // The log entry names only the first parameter's address and
                                // memory address, although the failed read covered the whole
                                // group.
                                m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error, "Profibusread-RC: " + Prof_rc + " (Addr:" + parameters[0].Adresse + " ; MemAddr:" + parameters[0].profibus.usMemAddr + " )");
                            }
                            else
                            {
                                for (i_16 = 0; i_16 < retValues.Count; i_16++)
                                {
                                    retValues[i_16] = Prof_values[i_16];
                                }

                                tResult = new Opc.Da.Quality(Opc.Da.qualityBits.good);
                            }
                            break;

                        // This family does not contact a device either. It takes one message from
                        // the cache's buffer into the first slot with Good quality, and any
                        // further slots are left unchanged.
                        case (short)Cache.DeviceFamilies.OPCServer:
                            tResult = Opc.Da.Quality.Good;
                            retValues[0] = Cache.GetMessageFromBuffer();
                            break;

                        // This family returns the item's stored m_value as Good without checking a
                        // formula, unlike case 10 above.
                        case (short)COMMUNICATIONSCHNITTSTELLE.DIGIFORMEL:
                            tResult = Opc.Da.Quality.Good;
                            retValues[0] = m_value;
                            break;

                        // Unknown families change nothing: retValues keeps its incoming content
                        // and the Bad result set earlier is returned.
                        default:
                            break;
                    }
                }
                catch (Exception tep)
                {
                    // A swallowed exception leaves retValues partly filled if it happened
                    // mid-copy, and returns whatever tResult held at that point.
                    m_cache.AddMessageToLogFile((short)Cache.AMELDUNGSARTEN.Error,"(DI4) Exception error: " + tep.Message);
                }
            }
            finally
            {
                // Exit runs on every path, including the early returns inside the switch, so the
                // lock is never left held.
                System.Threading.Monitor.Exit(thisLock_res);
            }

            // Reached after a break from the switch or after a caught exception. Early returns
            // inside the switch never get here.
            return tResult;
        }
    }
}
