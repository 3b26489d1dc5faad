/*
 * Writes a client's OPC item value to a field device, choosing the path from the item ID and the
 * configured device family. WriteMeasValuestoDevice holds thisLock for the whole write. It first
 * routes engineering-tool items (byte-array commands, including FTP file commands for the KS108
 * marker) and programmer items (object-array data) to their own handlers, and continues with the
 * normal measurement write whenever those handlers return null. The normal path converts the
 * value, fills a per-protocol request record from Parameters and calls the interface object in
 * parameters.ifcParam.ComClass. It then stores the raw return code in m_DeviceReturnCode and maps
 * it to OPC quality, reporting -7 as a communication failure and other nonzero codes as a device
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Opc;
using Opc.Da;
using VeltaRen;

namespace SytaLin
{
    public partial class DeviceItem
    {
        /// <summary>
        /// Writes one value for this item and returns the OPC result, while the quality to report
        /// travels back through retQuality. On the normal measurement path, device errors,
        /// interface mismatches and range violations keep ResultID S_OK and show up only in
        /// retQuality. An exception sets E_FAIL, and a wrong interface in the MSIOPCClientDLL case
        /// sets S_FALSE.
        /// </summary>
        private Opc.IdentifiedResult WriteMeasValuestoDevice(Opc.Da.ItemValue newValue, Parameters parameters, ref Opc.Da.Quality retQuality)
        {
            Opc.IdentifiedResult result = new Opc.IdentifiedResult();
            // thisLock is held across the dispatch and the device call, so writes through this
            // item run one at a time, and m_DeviceReturnCode and m_value are set under it.
            lock (thisLock)
            {
                // Engineering-tool items are tested first, and the programmer check is reached
                // only when that test fails, so an item ID matching both takes the
                // engineering-tool path.
                if (CheckForSpecialEngToolItem() == true)
                {
                    Opc.IdentifiedResult retSpecial = WritingSpecialEngToolItem(newValue, parameters, ref retQuality);
                    // A null from the handler means newValue was null or the handler hit an
                    // exception; execution then continues into the ordinary measurement write
                    // below instead of returning.
                    if (retSpecial != null)
                        return retSpecial;
                }
                else if (CheckForProgrammerItem() == true)
                {
                    Opc.IdentifiedResult retProg = WritingProgrammerItem(newValue, parameters, ref retQuality);
                    if (retProg != null)
                        return retProg;
                }

                // Any exception thrown below, for example a failed value conversion, is logged and
                // turned into ResultID E_FAIL by the catch at the end.
                try
                {
                    Byte byTestModus = m_cache.ConfigServer.Testmode;
                    // A Testmode of 1 hands the whole write to WriteTestModeMeasValues before any
                    // result fields are filled in here, so the result and quality come entirely
                    // from that method.
                    if (byTestModus == 1)
                    {	// Testmodus
                        return WriteTestModeMeasValues(newValue, parameters, ref retQuality);
                    }

                    result.ItemName = newValue.ItemName;
                    result.ItemPath = newValue.ItemPath;
                    result.ClientHandle = null;
                    // The result starts as S_OK and the quality as Bad, so every branch that does
                    // not explicitly set Good reports Bad quality, including a device family with
                    // no case below.
                    result.ResultID = ResultID.S_OK;
                    retQuality = Quality.Bad;

                    // Only families 0, 5, 9, 10, 12, 16 and 998 have cases; any other value leaves
                    // the switch and returns the default result with Bad quality.
                    switch (parameters.DeviceFamily)
                    {
                        case 0:	// ISO 1745
                            {
                                // The value is converted to float and placed in element 0 of a
                                // two-element array; only that element is filled.
                                float[] fWerte = new float[2];
                                object objValue;
                                objValue = Opc.Convert.ChangeType(newValue.Value, typeof(float));
                                fWerte[0] = (float)objValue;
                                ISO1745READWRITE[] rwData = new ISO1745READWRITE[1];


                                Int64 iRet = 0;
                                // The runtime type must be exactly ISO1745; a mismatch reports
                                // badConfigurationError while ResultID stays S_OK.
                                if (parameters.ifcParam.ComClass.GetType() != typeof(ISO1745))
                                {
                                    retQuality = Quality.Bad;
                                    retQuality.QualityBits = qualityBits.badConfigurationError;
                                    return result;
                                }

                                ISO1745 iClass = (ISO1745)parameters.ifcParam.ComClass;

                                // Adds 0.0005 when the value's string form has at least three
                                // digits after a comma. For example, "12,3456" has length 7 and
                                // the comma at 2, 7 - 2 = 5 > 3, giving about 12.3461, while
                                // "12,34" gives 3 and is left alone. ToString uses the current
                                // culture, so this only triggers where that culture writes a comma
                                // as the decimal separator.
                                string szTest_float = fWerte[0].ToString();
                                int iPos = szTest_float.IndexOf(",");
                                if (iPos != -1)
                                {
                                    if ((szTest_float.Length - iPos) > 3)
                                        fWerte[0] += 0.0005f;
                                }

                                // The request record copies the address and the ISO 1745
                                // addressing fields from Parameters; vod is always sent as 0.
                                rwData[0].addr = parameters.Adresse;
                                rwData[0].bitNr = parameters.iso1745.bitNr;
                                rwData[0].code = parameters.iso1745.code;
                                rwData[0].fbNr = parameters.iso1745.fbNr;
                                rwData[0].fNr = parameters.iso1745.fNr;
                                rwData[0].vod = 0;
                                rwData[0].Float_Int = parameters.iso1745.Float_Int;
                                rwData[0].pos = parameters.iso1745.pos;
                                rwData[0].devType = parameters.iso1745.devType;

                                // The code byte selects the last WriteData argument: codes below
                                // 176 pass 5, codes from 176 up pass 6.
                                if (rwData[0].code < (Byte)176)
                                    iRet = iClass.WriteData(rwData, fWerte, 1, 5);
                                else
                                    iRet = iClass.WriteData(rwData, fWerte, 1, 6);
                                // The raw interface return code is kept in m_DeviceReturnCode
                                // whether or not the write succeeded.
                                m_DeviceReturnCode = iRet;

                                // Zero is success; -7 maps to badCommFailure and every other
                                // nonzero code to badDeviceFailure, and each failure is logged
                                // with the address and fbNr.
                                if (iRet != 0L)
                                {
                                    retQuality = Quality.Bad;
                                    if (iRet == -7L)
                                        retQuality.QualityBits = qualityBits.badCommFailure;
                                    else
                                        retQuality.QualityBits = qualityBits.badDeviceFailure;
                                    m_cache.AddMessageToLogFile(1, ("Write ISO1745-RC: " + iRet.ToString() + " (Addr:" + parameters.Adresse.ToString() + " ; FB:" + parameters.iso1745.fbNr.ToString() + " )"));
                                }
                                else
                                    retQuality = Quality.Good;
                                return result;
                            }
                        case 5:	// ModBus
                            {
                                // Both the float and the boxed converted value are kept, because
                                // the old-format path writes the float and the new-format path
                                // writes the object.
                                float[] fWerte = new float[2];
                                object[] objWerte = new object[2];
                                object objValue;
                                objValue = Opc.Convert.ChangeType(newValue.Value, typeof(float));
                                fWerte[0] = (float)objValue;
                                objWerte[0] = objValue;
                                READWRITE[] rwData = new READWRITE[1];


                                Int64 iRet = 0;
                                // The runtime type must be exactly Modbus; a mismatch reports
                                // badConfigurationError while ResultID stays S_OK.
                                if (parameters.ifcParam.ComClass.GetType() != typeof(Modbus))
                                {
                                    retQuality = Quality.Bad;
                                    retQuality.QualityBits = qualityBits.badConfigurationError;
                                    return result;
                                }

                                Modbus mClass = (Modbus)parameters.ifcParam.ComClass;

                                rwData[0].addr = parameters.Adresse;
                                rwData[0].Bit = parameters.modbus.Bit;
                                rwData[0].rFunc = parameters.modbus.ReadCode;
                                rwData[0].wFunc = parameters.modbus.WriteCode;
                                rwData[0].memAddr = parameters.modbus.SpeicherAdresse;
                                rwData[0].iFormat = parameters.modbus.Format;
                                // In the new format the low four bits of iFormat choose noWords:
                                // 0–3 give 1, 4–6 give 2 and 7–15 give 4. For example, iFormat
                                // 0x25 has low bits 5 and gives 2.
                                if (m_cache.m_bOldModbusFormat == false)
                                {
                                    int iF0 = rwData[0].iFormat & 15;
                                    if (iF0 < 4)
                                        rwData[0].noWords = 1;
                                    else if (iF0 < 7)
                                        rwData[0].noWords = 2;
                                    else
                                        rwData[0].noWords = 4;
                                }
                                else
                                {
                                    // In the old format, iFormat values up to 1 and exactly 4 give
                                    // 1 word, and every other value gives 2.
                                    if ((rwData[0].iFormat > 1) && (rwData[0].iFormat != 4))
                                        rwData[0].noWords = 2;
                                    else
                                        rwData[0].noWords = 1;
                                }
                                // Write function codes 5 and 15 override the size chosen above: 5
                                // forces noWords to 1, and 15 takes noWords from Bit, or 16 when
                                // Bit is 0 or less. Both codes clear Bit afterwards.
                                if (rwData[0].wFunc == 5)
                                {
                                    rwData[0].noWords = 1;
                                    rwData[0].Bit = 0;
                                }
                                else if (rwData[0].wFunc == 15)
                                {
                                    if (rwData[0].Bit > 0)
                                        rwData[0].noWords = rwData[0].Bit;
                                    else
                                        rwData[0].noWords = 16;
                                    rwData[0].Bit = 0;
                                }
                                rwData[0].NoDec = parameters.modbus.NoDec;
                                rwData[0].Datentyp = parameters.modbus.Datentyp;
                                rwData[0].IdentNo = parameters.modbus.Ident;
                                rwData[0].Index = parameters.modbus.ModbusIndex;
                                // Function code 23 always goes through BlockWrite with the float.
                                // Other codes use WriteData with the float in the old format and
                                // WriteDataNew with the object in the new one.
                                if (m_cache.m_bOldModbusFormat == true)
                                {
                                    if (rwData[0].wFunc != 23)
                                        iRet = mClass.WriteData(rwData[0], fWerte[0]);
                                    else
                                        iRet = mClass.BlockWrite(rwData[0], fWerte[0]);
                                }
                                else
                                {
                                    if (rwData[0].wFunc != 23)
                                        iRet = mClass.WriteDataNew(rwData[0], objWerte[0]);
                                    else
                                        iRet = mClass.BlockWrite(rwData[0], fWerte[0]);
                                }
                                m_DeviceReturnCode = iRet;

                                // Same outcome mapping as the ISO 1745 case; failures are logged
                                // with the address and SpeicherAdresse.
                                if (iRet != 0L)
                                {
                                    retQuality = Quality.Bad;
                                    if (iRet == -7L)
                                        retQuality.QualityBits = qualityBits.badCommFailure;
                                    else
                                        retQuality.QualityBits = qualityBits.badDeviceFailure;
                                    m_cache.AddMessageToLogFile(1, ("Write ModBus-RC: " + iRet.ToString() + " (Addr:" + parameters.Adresse.ToString() + " ; MemAddr:" + parameters.modbus.SpeicherAdresse.ToString() + " )"));
                                }
                                else
                                    retQuality = Quality.Good;
                                return result;
                            }
                        case 9:	// PROFIBUS
                            // These locals sit directly in the switch block, since this case has
                            // no braces, so the 9 suffix keeps them apart from the same names in
                            // the braced cases, which C# would otherwise reject as a conflict.
                            float[] fWerte9 = new float[2];
                            object objValue9;
                            objValue9 = Opc.Convert.ChangeType(newValue.Value, typeof(float));
                            fWerte9[0] = (float)objValue9;
                            PROFIBUSREADWRITE[] rwData9 = new PROFIBUSREADWRITE[1];

                            // Same comma-based 0.0005 adjustment as the ISO 1745 case, applied
                            // here before the interface type check.
                            string szTest_float9 = fWerte9[0].ToString();
                            int iPos9 = szTest_float9.IndexOf(",");
                            if (iPos9 != -1)
                            {
                                if ((szTest_float9.Length - iPos9) > 3)
                                    fWerte9[0] += 0.0005f;
                            }

                            Int64 iRet9 = 0;
                            // The runtime type must be exactly Profibus; a mismatch reports
                            // badConfigurationError while ResultID stays S_OK.
                            if (parameters.ifcParam.ComClass.GetType() != typeof(Profibus))
                            {
                                retQuality = Quality.Bad;
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                return result;
                            }

                            Profibus pClass = (Profibus)parameters.ifcParam.ComClass;

                            rwData9[0].addr = parameters.Adresse;
                            rwData9[0].bitNr = parameters.profibus.bitNr;
                            rwData9[0].usMemAddr = parameters.profibus.usMemAddr;
                            rwData9[0].iFormat = parameters.profibus.iFormat;
                            rwData9[0].NoDec = parameters.profibus.NoDec;
                            rwData9[0].ReadWrite = parameters.profibus.ReadWrite;

                            // WriteData receives the one-record array and the value array.
                            iRet9 = pClass.WriteData(rwData9, fWerte9, 1);

                            m_DeviceReturnCode = iRet9;

                            // Same outcome mapping as the other protocols; failures are logged
                            // with the address and usMemAddr.
                            if (iRet9 != 0L)
                            {
                                retQuality = Quality.Bad;
                                if (iRet9 == -7L)
                                    retQuality.QualityBits = qualityBits.badCommFailure;
                                else
                                    retQuality.QualityBits = qualityBits.badDeviceFailure;
                                m_cache.AddMessageToLogFile(1, ("Write Profibus-RC: " + iRet9.ToString() + " (Addr:" + parameters.Adresse.ToString() + " ; MemAdd:" + parameters.profibus.usMemAddr.ToString() + " )"));
                            }
                            else
                                retQuality = Quality.Good;
                            return result;
                        // No interface call is made here. The value is converted to double and
                        // checked against m_minRange..m_maxRange inclusive, with ResultID S_OK
                        // either way. For example, with bounds 0 and 100, a value of 100 gives
                        // Good and 100.1 gives Bad with badSensorFailure.
                        case 10:	// Ethernet Konfig-/Zertifizierungsmessstellenreader
                            {
                                object objValue;
                                double curVal;
                                objValue = Opc.Convert.ChangeType(newValue.Value, typeof(double));
                                curVal = (double)objValue;
                                if (curVal > m_maxRange || curVal < m_minRange)
                                {
                                    retQuality = Quality.Bad;
                                    retQuality.QualityBits = qualityBits.badSensorFailure;
                                }
                                else
                                    retQuality = Quality.Good;
                                return result;
                            }

                        // Families 12 and 16 delegate the whole write to the MSIOPCClientDLL
                        // instance, passing SamplingRate and the configured OPC item name. That
                        // method sets retQuality itself, and its returned result replaces the one
                        // built above.
                        case 12:	// MSIOPCClientDLL
                        case 16:
                            if (parameters.ifcParam.ComClass.GetType() == typeof(MSIOPCClientDLL))
                            {
                                MSIOPCClientDLL mO = (MSIOPCClientDLL)parameters.ifcParam.ComClass;
                                int iRate = parameters.SamplingRate;
                                string szOPC = parameters.opc.OPCItem;
                                result = mO.WriteMeasValue(iRate, szOPC, newValue, ref retQuality);
                            }
                            else
                            {
                                // With the wrong interface type the result becomes S_FALSE, and
                                // only the quality bits change on top of the Bad quality set
                                // earlier.
                                result.ResultID = ResultID.S_FALSE;
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                            }
                            return result;

                        // Works like family 10, but the bounds are m_minValue..m_maxValue, and an
                        // out-of-range value gets the QualityBits uncertainEUExceeded.
                        case 998:   // analog loggerEthernet diagbox analogger
                            {
                                object objValue;
                                double curVal;
                                objValue = Opc.Convert.ChangeType(newValue.Value, typeof(double));
                                curVal = (double)objValue;
                                if (curVal > m_maxValue || curVal < m_minValue)
                                {
                                    retQuality = Quality.Bad;
                                    retQuality.QualityBits = qualityBits.uncertainEUExceeded;
                                }
                                else
                                    retQuality = Quality.Good;
                                return result;
                            }
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is logged and the result becomes E_FAIL; retQuality is
                    // not reset here.
                    m_cache.AddMessageToLogFile(1, "(DI42) Exception error: " + ex.Message);
                    result.ResultID = ResultID.E_FAIL;
                }
            }
            // Reached only when the family matched no case or after an exception, since every case
            // returns from inside the switch.
            return result;
        }

        /// <summary>
        /// Returns true when m_itemID is null or contains any of the three markers as a substring,
        /// and false otherwise. The ModbusEngTool marker counts here, but WritingSpecialEngToolItem
        /// accepts family 5 only with the KS108 marker.
        /// </summary>
        private bool CheckForSpecialEngToolItem()
        {
            string szISO = "PELRAVEL_Internals/ISO1745EngTool";
            string szModbus = "PELRAVEL_Internals/ModbusEngTool";
            string szKS108 = "PELRAVEL_Internals/KS108EngTool";
            try
            {
                if (m_itemID != null && m_itemID.IndexOf(szISO) == -1 && m_itemID.IndexOf(szModbus) == -1 && m_itemID.IndexOf(szKS108) == -1)
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DI5) Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same substring test for the single programmer marker; a null m_itemID also yields true.
        /// </summary>
        private bool CheckForProgrammerItem()
        {
            string szProg = "PELRAVEL_Internals/ProgrammerET";
            try
            {
                if (m_itemID != null && m_itemID.IndexOf(szProg) == -1)
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DI5_1) Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Handles byte-array commands for engineering-tool items on ISO 1745 (family 0) and Modbus
        /// (family 5) interfaces, storing the device reply in m_value. The result's ResultID
        /// carries the outcome: S_OK, E_TIMEDOUT for code -7, and E_INVALIDARG for other codes. It
        /// returns null for a null newValue or any exception, which sends the caller on to the
        /// normal write. Other families get the default S_OK result with Bad quality.
        /// </summary>
        private Opc.IdentifiedResult WritingSpecialEngToolItem(Opc.Da.ItemValue newValue, Parameters parameters, ref Opc.Da.Quality retQuality)
        {
            string szISO = "PELRAVEL_Internals/ISO1745EngTool";
            string szKS108 = "PELRAVEL_Internals/KS108EngTool";
            Opc.IdentifiedResult newResult = new Opc.IdentifiedResult();
            try
            {
                if (newValue == null)
                    return null;

                // ItemName here is this item's ID, not newValue.ItemName as on the normal path.
                newResult.ItemName = m_itemID;
                newResult.ItemPath = newValue.ItemPath;
                newResult.ClientHandle = null;
                newResult.ResultID = Opc.ResultID.S_OK;
                retQuality = Quality.Bad;

                switch (parameters.DeviceFamily)
                {
                    case 0:	// ISO 1745
                        {
                            if (m_itemID.IndexOf(szISO) == -1)
                            {
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                newResult.ResultID = Opc.ResultID.E_FAIL;
                                return newResult;
                            }

                            // Only an exact byte[] value is accepted; anything else is rejected
                            // with E_INVALIDARG before the interface check.
                            if (newValue.Value.GetType() != typeof(byte[]))
                            {
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                newResult.ResultID = Opc.ResultID.E_INVALIDARG;
                                return newResult;
                            }

                            // Unlike the two checks above, a wrong interface type leaves ResultID
                            // at S_OK.
                            if (parameters.ifcParam.ComClass.GetType() != typeof(ISO1745))
                            {
                                retQuality = Quality.Bad;
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                return newResult;
                            }

                            // bRet is a 1024-byte receive buffer passed by ref to AliDirReadWrite,
                            // so the method can hand back a different array; bWerte is the command
                            // sent.
                            byte[] bRet = new byte[1024];
                            byte[] bWerte = (byte[])Opc.Convert.ChangeType(newValue.Value, typeof(byte[]));

                            Int64 iRet = 0;

                            ISO1745 iClass = (ISO1745)parameters.ifcParam.ComClass;
                            iRet = iClass.AliDirReadWrite(ref bRet, bWerte);

                            m_DeviceReturnCode = iRet;

                            if (iRet != 0L)
                            {
                                retQuality = Quality.Bad;
                                // On -7 the reply buffer itself becomes the value, replaced by a
                                // fixed two-byte array only when it came back empty. Other errors
                                // store the bytes GetBytesFromValue makes from the return code.
                                if (iRet == -7L)
                                {
                                    retQuality.QualityBits = qualityBits.badCommFailure;
                                    newResult.ResultID = Opc.ResultID.E_TIMEDOUT;
                                    if (bRet.Length <= 0)
                                        bRet = new byte[] { 45, 55 };
                                    m_value = bRet;
                                }
                                else
                                {
                                    retQuality.QualityBits = qualityBits.badDeviceFailure;
                                    newResult.ResultID = Opc.ResultID.E_INVALIDARG;
                                    bRet = GetBytesFromValue(iRet);
                                    m_value = bRet;
                                }
                                m_cache.AddMessageToLogFile(1, ("Write ISO1745-EngTool-RC: " + iRet.ToString() + " (Addr:" + parameters.Adresse.ToString() + " ; FB:" + parameters.iso1745.fbNr.ToString() + " )"));
                            }
                            else
                            {
                                // On success an empty reply is replaced with a fixed one-byte
                                // array, so m_value is not left empty on this path.
                                if (bRet.Length <= 0)
                                    bRet = new byte[] { 6 };
                                m_value = bRet;
                                retQuality = Quality.Good;
                                newResult.ResultID = Opc.ResultID.S_OK;
                            }
                            return newResult;
                        }

                    case 5:	// ModBus
                        {
                            // Family 5 requires the KS108 marker, so an ID carrying only the
                            // Modbus or ISO marker is rejected with E_FAIL.
                            if (m_itemID.IndexOf(szKS108) == -1)
                            {
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                newResult.ResultID = Opc.ResultID.E_FAIL;
                                return newResult;
                            }

                            if (newValue.Value.GetType() != typeof(byte[]))
                            {
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                newResult.ResultID = Opc.ResultID.E_INVALIDARG;
                                return newResult;
                            }

                            if (parameters.ifcParam.ComClass.GetType() != typeof(Modbus))
                            {
                                retQuality = Quality.Bad;
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                return newResult;
                            }

                            // bRet keeps its 1024-byte zero buffer unless a branch below replaces
                            // it. iRet starts at -7, so a command that decodes to empty text
                            // reaches the mapping below as a timeout.
                            byte[] bRet = new byte[1024];
                            byte[] bWerte = (byte[])Opc.Convert.ChangeType(newValue.Value, typeof(byte[]));

                            Int64 iRet = -7;

                            Modbus mClass = (Modbus)parameters.ifcParam.ComClass;
                            // The bytes are decoded as text and scanned for command markers in a
                            // fixed order. The first marker found anywhere in the text decides the
                            // branch, and text with no marker is passed as data to ftp.Upload.
                            string szCommand = Encoding.Default.GetString(bWerte);
                            if (!string.IsNullOrEmpty(szCommand))
                            {
                                int iPos = szCommand.IndexOf("StartUploadFile:");
                                if (iPos != -1)
                                {
                                    // The file name is the rest of the command from a fixed offset
                                    // after the marker position iPos.
                                    string szFile = szCommand.Substring(iPos + 17);
                                    string szPath = "ftp://" + mClass.m_szIpAddress + "/flash/user/" + szFile;
                                    if (IsBelowFlashUser(szFile))
                                        iRet = ftp.OpenUpload(null, szPath);
                                    else
                                        iRet = -1;
                                    bRet = GetBytesFromValue(iRet);
                                }
                                else if (szCommand.IndexOf("StartDownloadFile:") != -1)
                                {
                                    // iPos still holds the StartUploadFile search result, which is
                                    // -1 in this branch, so the name is read from index 19 of the
                                    // command text.
                                    string szFile = szCommand.Substring(iPos + 20);
                                    string szPath = "ftp://" + mClass.m_szIpAddress + "/flash/user/" + szFile;
                                    if (IsBelowFlashUser(szFile))
                                        iRet = ftp.OpenDownload(szPath);
                                    else
                                        iRet = -1;
                                    bRet = GetBytesFromValue(iRet);
                                }
                                else if (szCommand.IndexOf("DownloadNextBytes") != -1)
                                {
                                    // Reads into a 1024-byte buffer from ftp.Download. A count of
                                    // 0 returns a fixed end-of-data text, a positive count returns
                                    // exactly that many bytes, and a negative count becomes the
                                    // return code.
                                    byte[] bBuffer = new byte[1024];
                                    int iCount = ftp.Download(bBuffer);
                                    if (iCount == 0)
                                    {
                                        bRet = Encoding.Default.GetBytes("NoMoreBytesToDownload");
                                        iRet = 0;
                                    }
                                    else if (iCount > 0)
                                    {
                                        bRet = new byte[iCount];
                                        for (int i = 0; i < iCount; i++)
                                            bRet[i] = bBuffer[i];
                                        iRet = 0;
                                    }
                                    else
                                        iRet = iCount;
                                }
                                else if (szCommand.IndexOf("DeleteFile:") != -1)
                                {
                                    // iPos is -1 here as well, so the name is read from index 12.
                                    string szFile = szCommand.Substring(iPos + 13);
                                    string szPath = "ftp://" + mClass.m_szIpAddress + "/flash/user/" + szFile;
                                    if (IsBelowFlashUser(szFile))
                                        iRet = ftp.DeleteFile(szPath);
                                    else
                                        iRet = -1;
                                    bRet = GetBytesFromValue(iRet);
                                }
                                else if (szCommand.IndexOf("EndUploadFile") != -1)
                                {
                                    // Closing the upload or download only echoes the ftp return
                                    // code back as bytes.
                                    iRet = ftp.CloseUpload();
                                    bRet = GetBytesFromValue(iRet);
                                }
                                else if (szCommand.IndexOf("EndDownloadFile") != -1)
                                {
                                    iRet = ftp.CloseDownload();
                                    bRet = GetBytesFromValue(iRet);
                                }
                                else if (szCommand.IndexOf("ListFiles:") != -1)
                                {
                                    // With iPos -1 the directory is read from index 11, and a
                                    // directory rejected by IsBelowFlashUser skips the listing.
                                    string szDir = szCommand.Substring(iPos + 12);
                                    string szPath = "ftp://" + mClass.m_szIpAddress + "/flash/user/" + szDir;
                                    string[] szFiles = IsBelowFlashUser(szDir) ? ftp.List(szPath) : null;
                                    // Each entry is followed by a newline. An empty or missing
                                    // listing returns a fixed text instead, and both cases count
                                    // as success with iRet 0.
                                    if (szFiles != null && szFiles.Length > 0)
                                    {
                                        string szList = "";
                                        foreach (string szEntry in szFiles)
                                            szList = szList + szEntry + "\n";
                                        bRet = Encoding.Default.GetBytes(szList);
                                        iRet = 0;
                                    }
                                    else
                                    {
                                        bRet = Encoding.Default.GetBytes("$$$$GarviLor Software GmbH$$$$");
                                        iRet = 0;
                                    }
                                }
                                else
                                {
                                    // The undecoded bytes go to ftp.Upload with their full length,
                                    // and the return code is echoed back as bytes.
                                    iRet = ftp.Upload(bWerte, bWerte.Length);
                                    bRet = GetBytesFromValue(iRet);
                                }
                            }

                            m_DeviceReturnCode = iRet;

                            // Same outcome mapping as the ISO branch, except that on -7 the
                            // current bRet is stored with no fallback, and the message with the IP
                            // address also goes into DiagnosticInfo.
                            if (iRet != 0L)
                            {
                                retQuality = Quality.Bad;
                                if (iRet == -7L)
                                {
                                    retQuality.QualityBits = qualityBits.badCommFailure;
                                    newResult.ResultID = Opc.ResultID.E_TIMEDOUT;
                                    m_value = bRet;
                                }
                                else
                                {
                                    retQuality.QualityBits = qualityBits.badDeviceFailure;
                                    newResult.ResultID = Opc.ResultID.E_INVALIDARG;
                                    bRet = GetBytesFromValue(iRet);
                                    m_value = bRet;
                                }
                                string szMessage = "Write KS108-RC: " + iRet.ToString() + " (Addr:" + mClass.m_szIpAddress + " )";
                                newResult.DiagnosticInfo = szMessage;
                                m_cache.AddMessageToLogFile(1, szMessage);
                            }
                            else
                            {
                                m_value = bRet;
                                retQuality = Quality.Good;
                                newResult.ResultID = Opc.ResultID.S_OK;
                            }
                            return newResult;
                        }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as GetType on a null newValue.Value or IndexOf on a null
                // m_itemID, are logged and yield null, which lets WriteMeasValuestoDevice continue
                // with the normal write.
                m_cache.AddMessageToLogFile(1, "(DI6) Exception: " + ex.Message);
                return null;
            }
            // Reached only for device families other than 0 and 5; the result is S_OK with
            // retQuality Bad.
            return newResult;
        }


        /// <summary>
        /// Returns false for null, or when any segment between '/' or '\' separators trims to "..".
        /// The name is percent-decoded repeatedly until decoding no longer changes it, so multiply
        /// encoded forms are caught. For example, "a/%252E%252E/b" becomes "a/%2E%2E/b", then
        /// "a/../b", then stays the same, and its ".." segment gives false.
        /// </summary>
        private static bool IsBelowFlashUser(string szName)
        {
            if (szName == null)
                return false;
            string szDecoded = szName;
            string szPrev;
            do
            {
                szPrev = szDecoded;
                szDecoded = Uri.UnescapeDataString(szPrev);
            } while (szDecoded != szPrev);
            foreach (string szPart in szDecoded.Split('/', '\\'))
            {
                if (szPart.Trim() == "..")
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Handles programmer items whose value is an object array, forwarding it to segment or
        /// parameter handlers for Modbus (family 5) or MSIOPCClientDLL (family 16) interfaces and
        /// returning their result. A null newValue or an exception gives null, so the caller falls
        /// back to the normal write. A missing marker gives E_FAIL, a value that is not object[]
        /// gives E_INVALIDARG, and any other family gets the default S_OK result with Bad quality.
        /// </summary>
        private Opc.IdentifiedResult WritingProgrammerItem(Opc.Da.ItemValue newValue, Parameters parameters, ref Opc.Da.Quality retQuality)
        {
            string szProg = "PELRAVEL_Internals/ProgrammerET";
            Opc.IdentifiedResult newResult = new Opc.IdentifiedResult();
            try
            {
                if (newValue == null)
                    return null;

                newResult.ItemName = m_itemID;
                newResult.ItemPath = newValue.ItemPath;
                newResult.ClientHandle = null;
                newResult.ResultID = Opc.ResultID.S_OK;
                retQuality = Quality.Bad;

                if (m_itemID.IndexOf(szProg) == -1)
                {
                    retQuality.QualityBits = qualityBits.badConfigurationError;
                    newResult.ResultID = Opc.ResultID.E_FAIL;
                    return newResult;
                }

                // The value's type must be exactly object[]; a string[] value, for example, is
                // rejected.
                if (newValue.Value.GetType() != typeof(object[]))
                {
                    retQuality.QualityBits = qualityBits.badConfigurationError;
                    newResult.ResultID = Opc.ResultID.E_INVALIDARG;
                    return newResult;
                }


                // An empty array or a null first element throws on the checks below and ends in
                // the catch, returning null.
                object[] bOut = (object[])newValue.Value;
                bool bSegment = false;
                // The first element selects the handler: a short whose low four bits are 1 or 2,
                // such as 0x0011 or 0x0022, marks segment data. A short such as 0x0013, or any
                // first element that is not a short, goes to the parameter handler.
                if (bOut[0].GetType() == typeof(short))
                {
                    if ((((short)bOut[0] & 15) == 1) ||
                        (((short)bOut[0] & 15) == 2))
                        bSegment = true;
                }
                else
                    bSegment = false;

                switch (parameters.DeviceFamily)
                {
                    // The four ReadWrite handlers receive the prepared newResult and retQuality,
                    // and their return value is passed straight back.
                    case 5:	// ModBus
                        {
                            if (parameters.ifcParam.ComClass.GetType() != typeof(Modbus))
                            {
                                retQuality = Quality.Bad;
                                retQuality.QualityBits = qualityBits.badConfigurationError;
                                return newResult;
                            }

                            if (bSegment == true)
                            {
                                return ReadWriteSegmentToModbus(bOut, parameters, ref retQuality, newResult);
                            }
                            else
                                return ReadWriteProgParaToModbus(bOut, parameters, ref retQuality, newResult);
                        }

                    // Only family 16 is handled here; unlike the normal write path, family 12
                    // falls through to the default result.
                    case 16:
                        if (parameters.ifcParam.ComClass.GetType() != typeof(MSIOPCClientDLL))
                        {
                            retQuality = Quality.Bad;
                            retQuality.QualityBits = qualityBits.badConfigurationError;
                            return newResult;
                        }
                        else
                        {
                            if (bSegment == true)
                            {
                                return ReadWriteSegmentToOPC(bOut, parameters, ref retQuality, newResult);
                            }
                            else
                                return ReadWriteProgParaToOPC(bOut, parameters, ref retQuality, newResult);
                        }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and null is returned, so WriteMeasValuestoDevice goes on
                // with the normal measurement write.
                m_cache.AddMessageToLogFile(1, "(DI6_1) Exception: " + ex.Message);
                return null;
            }

            // Reached only for device families other than 5 and 16.
            return newResult;
        }
    }
}
