/*
 * Moves program and segment settings between parameter objects and a programmer device through an
 * OPC DA server, using one item whose name is built from the interface number. Most transfers send
 * an object array made of five header entries (a command code combined with a channel value, the
 * device address, the program, a segment or track, and the prefix), followed by pairs of a
 * parameter id and its value. A read first writes such a request array to the item and then reads
 * the same item back, taking values from the same positions. Values are scaled by a decimal factor
 * and a dwell-time unit, and -32768 marks an unused value that scaling leaves alone.
 */
using System;

namespace TordeVel
{
    /// <summary>
    /// Keeps only the server and the item name between calls, so one instance serves every device
    /// address and program on its interface. Every method builds fresh arrays per call and reports
    /// results as short codes: 0 means success and negative values mean an error.
    /// </summary>
    public class ReadWriteEurotherm
    {
        /// <summary>
        /// This is the base item name for the interface. The Parameter methods append
        /// "/ID###/Program_##" to it. The Values methods use it unchanged and carry the address and
        /// program inside the array header instead.
        /// </summary>
        private string m_ItemID;
        /// <summary>
        /// May be null. The Parameter methods then return 0 without any transfer, while the Values
        /// methods return -1 and put a message in szError.
        /// </summary>
        private Opc.Da.Server m_Server;

        /// <summary>
        /// Stores the server without connecting to it or checking it. nIfc only shapes the item
        /// name, so each byte value from 0 to 255 gives a distinct item.
        /// </summary>
        public ReadWriteEurotherm(Opc.Da.Server server, byte nIfc)
        {
            m_Server   = server;
            // There is one item per interface number. For example, nIfc 3 gives
            // "PELRAVEL_Internals/ProgrammerET_3", the item the server creates for the interface.
            m_ItemID   = "PELRAVEL_Internals/ProgrammerET_" + nIfc.ToString();
        }

        ///<summary>
        /// Write the whole programm including all segment settings into the eurotherm
        /// controller.
        ///</summary>
        public short WriteProgramParameter(byte nDevAddr, object progPara, byte progNo)
        {

            // Only an exact ProgramParameter240x matches, because GetType is compared with ==, so
            // a derived type falls through to -5. This line runs outside any try block, so a null
            // progPara throws NullReferenceException to the caller.
            if (progPara.GetType() == typeof(ProgramParameter240x))
            {
                // The cast makes overload resolution pick the typed overload below rather than
                // calling this object overload again.
                return WriteProgramParameter(nDevAddr, (ProgramParameter240x)progPara, progNo);
            }

            // -5 is the only code this overload produces itself. Every other code comes from the
            // typed overload.
            return -5;
        }

        ///<summary>
        /// Write the whole programm including all segment settings into the eurotherm
        /// controller.
        ///</summary>
        public short WriteProgramParameter(byte nDevAddr, ProgramParameter240x progPara, byte progNo)
        {
            // Exactly five entries, with no header and no id/value pairs. This per-program item
            // takes the raw fields in a fixed order, and ReadProgramParameter expects the same
            // order back.
            object[] data = new object[5];

            try
            {
                // arrange the data 
                data[0] = progPara.Hb;
                data[1] = progPara.Hb_V;
                data[2] = progPara.rmPU;
                data[3] = progPara.dwLU;
                data[4] = progPara.CYCn;

                // With no server nothing is written and the method still returns 0, so a caller
                // cannot tell this case from success by the return value.
                if (m_Server != null)
                {
                    Opc.Da.ItemValue[] items;
                    // whole program, channel 1
                    items = new Opc.Da.ItemValue[1];
                    string szItem = m_ItemID;
                    // ToString("000") pads the address to three digits and "00" pads the program
                    // to two. For interface 3, address 5 and program 2 the item becomes
                    // "PELRAVEL_Internals/ProgrammerET_3/ID005/Program_02".
                    szItem += "/ID"         + nDevAddr.ToString("000");
                    szItem += "/Program_"   + progNo.ToString("00");
                    items[0] = new Opc.Da.ItemValue(szItem);
                    // A new GUID string is used as the client handle for each request. Nothing in
                    // this class reads the handle back.
                    items[0].ClientHandle = System.Guid.NewGuid().ToString();
                    items[0].Quality = Opc.Da.Quality.Good;
                    items[0].Value = data;
                    // Only the first result is examined, since exactly one item is sent.
                    Opc.IdentifiedResult[] result = m_Server.Write(items);

                    if (result != null && result.Length > 0)
                    {
                        if (result[0].ResultID != Opc.ResultID.S_OK)
                        {
                             // -2 means the server answered but rejected the write. The ResultID
                             // itself is not passed back to the caller.
                             return -2;
                        }
                    }
                    else
                    {
                        // -4 means the result array was null or empty. This is treated as a
                        // failure, unlike a missing server, which returns 0.
                        return -4;
                    }
                }
            }
            catch
            {
                // -1 covers any exception, including one thrown from inside the server call. The
                // exception details are discarded.
                return -1;
            }
            // Reached on success and also when m_Server is null.
            return 0;
        }

        ///<summary>
        /// Read the whole programm including all segment settings into the eurotherm
        /// controller.
        ///</summary>
        public short ReadProgramParameter(byte nDevAddr, ref ProgramParameter240x progPara, byte progNo)
        {
            // progPara is updated one field at a time. On a later error code, the fields read so
            // far keep their new values and the rest keep the caller's values.
            try
            {
                // With a null server the method returns 0 and leaves progPara unchanged.
                if (m_Server != null)
                {
                    Opc.Da.ItemValueResult[] reads;
                    Opc.Da.Item[] itemGet;

                   // read the program parameter
                     itemGet = new Opc.Da.Item[1];
                    itemGet[0] = new Opc.Da.Item();
                    // The item name is built exactly as in WriteProgramParameter, so a read
                    // returns the same per-program item that a write targets.
                    itemGet[0].ItemName = m_ItemID;
                    itemGet[0].ItemName += "/ID" + nDevAddr.ToString("000");
                    itemGet[0].ItemName += "/Program_" + progNo.ToString("00");
                    itemGet[0].ItemPath = "";
                    itemGet[0].ClientHandle = System.Guid.NewGuid().ToString();
                    reads = m_Server.Read(itemGet);

                    if (reads != null && reads.Length > 0)
                    {                      
                        // Either condition alone gives -3: a ResultID other than S_OK, or any
                        // quality other than Good. A value with uncertain quality is therefore
                        // rejected.
                        if (reads[0].ResultID != Opc.ResultID.S_OK || reads[0].Quality != Opc.Da.Quality.Good)
                        {
                            return -3;
                        }                       
                        
                        int i = 0;
                        // The cast throws if the value is not an object array, and that exception
                        // ends in -1.
                        object[] vals = (object[])reads[0].Value;
                        // value is array of objects 
                        progPara.Hb = (short)Opc.Convert.ChangeType(vals[i++], progPara.Hb.GetType());
                        // Each later field checks the length first and has its own code: a missing
                        // Hb_V gives -4, rmPU -5, dwLU -6 and CYCn -7. For example, -6 means
                        // exactly three entries came back.
                        if (i < vals.Length)
                        {
                            progPara.Hb_V = (float)Opc.Convert.ChangeType(vals[i++], progPara.Hb_V.GetType());
                        }
                        else { return -4; }
                        
                        if (i < vals.Length)
                        {
                            progPara.rmPU = (short)Opc.Convert.ChangeType(vals[i++], progPara.rmPU.GetType());
                        }
                        else { return -5; }
                        
                        if (i < vals.Length)
                        {
                            progPara.dwLU = (short)Opc.Convert.ChangeType(vals[i++], progPara.dwLU.GetType());
                        }
                        else { return -6; }
                        if (i < vals.Length)
                        {
                            progPara.CYCn = (short)Opc.Convert.ChangeType(vals[i++], progPara.CYCn.GetType()); 
                        }
                        else { return -7; }
                    }
                    else
					{
						// -8 means the read returned a null or empty result array.
						return -8;
					}
                }
            }
            catch
            {
                // Any exception gives -1, including a conversion that fails on an unexpected value
                // type.
                return -1;
            }
            // Reached on success and also when m_Server is null.
            return 0;
        }

        ///<summary>
        /// Write programm values into the eurotherm controller.
        ///</summary>
        public short WriteProgramValues(byte nDevAddr, SegmentParameter350x[] segmParameters, ProgramParameter350x progPara, byte progNo, int noDecs, int noATracks, string szOpcPrefix, ref string szError)
        {
            // arrange the data 
            object[] data = new object[21];
            string szItem = "ProgrammerET";
            bool bReachedEnd = false;

            // programm parameter
            float fpara = (progPara.DwellUnits == 0 ? 10.0f :
                        (progPara.DwellUnits == 1 ? (1f / 6f) :
                        (progPara.DwellUnits == 2 ? (1f / 360f) : 10f)));

            //default factor used for conversion of values 
            short factor = (short)(noDecs > 0 ? ((noDecs == 4) ? 10000 :
                         ((noDecs == 3) ? 1000 :
                         ((noDecs == 2) ? 100 :
                         ((noDecs == 1) ? 10 : 1)))) : 1);

            // Before this line, fpara converts a Duration into device units by DwellUnits (0 gives
            // 10, 1 gives 1/6, 2 gives 1/360, anything else 10). factor is 10, 100, 1000 or 10000
            // for noDecs 1 to 4, and 1 otherwise. The case-sensitive test matches "NotOPC"
            // anywhere in the prefix, and only a prefix without it replaces both values.
            if (szOpcPrefix.IndexOf("NotOPC") == -1)
            {   // direct connection is used, resolution is 1/1000
                // Example: a Duration of 30 is sent as 300 with DwellUnits 0 on a "NotOPC" prefix,
                // and as 5 with DwellUnits 1. Here it becomes 30000 whatever DwellUnits holds.
                fpara = 1000f;
                // With factor 1, MultiplyValue leaves values as they are. So 12.5 goes out as 12.5
                // instead of 1250 with noDecs 2.
                factor = 1;
            }

            // An exception anywhere inside the track loops ends the whole call with -1 and a
            // message in szError. Writes already accepted by the server for earlier tracks or
            // segments are not undone.
            try
            {
                // write the values for all tracks
                for (int track = 0; track < noATracks; track++)
                {

                    short shChannelNo = 0;
                    int index = 0;

                    bReachedEnd = false;

                    // A single track uses channel 0. With several tracks the first uses 16 and the
                    // second 32, and a track from index 2 on keeps 0. The channel is ORed into
                    // data[0] and also decides which paired fields (SP1 or SP2, Holdback1 or
                    // Holdback2) a segment sends.
                    if (noATracks == 1)
                    {
                        shChannelNo = 0;
                    }
                    else if (track == 0)
                    {
                        shChannelNo = 16;
                    }
                    else if (track == 1)
                    {
                        shChannelNo = 32;
                    }


                    // Program Settings
                    szError = "";
                    // The layout is five header entries at 0 to 4, then eight id/value pairs at 5
                    // to 20, with ids at odd positions and values at even ones. data[0] is 4
                    // combined with the channel, for example 4 | 16 = 20 for the first of two
                    // tracks. The segment writes use 2, and the reads use 3 and 1.
                    data = new object[21];
                    data[0] = (short)(4 | shChannelNo);                // parameters
                    data[1] = (short)nDevAddr;                        // address
                    data[2] = (short)progNo;                            // program
                    data[3] = (short)0;                           // track
                    data[4] = szOpcPrefix;                              // prefix to programmer
                    // A zero holdback is sent as -32768, and the two channel holdbacks below
                    // follow the same rule. A non-zero value is scaled, so 2.5 with factor 10 goes
                    // out as 25.
                    data[5] = (short)1; data[6] = progPara.HoldbackVal != 0 ? MultiplyValue(progPara.HoldbackVal, factor) : -32768f; // value at program start
                    // A cycle count of exactly 1 is sent as -32768. Every other count is sent as
                    // it is.
                    data[7] = (short)4; data[8] = progPara.Cycles != 1 ? progPara.Cycles : (short)-32768;                         // number of cycles
                    data[9] = (short)2; data[10] = progPara.RampUnits;                                                               // time units for all rates
                    data[11] = (short)3; data[12] = progPara.DwellUnits;                                                             // time units for all dwell times
                    data[13] = (short)29;data[14] = progPara.PVStart;                                                                // program start with PV
                    data[15] = (short)31;data[16] = progPara.Ch2HoldbackVal != 0 ? MultiplyValue(progPara.Ch2HoldbackVal, factor) : -32768f; // Channel 2 value at program start
                    data[17] = (short)32;data[18] = progPara.Ch1HoldbackVal != 0 ? MultiplyValue(progPara.Ch1HoldbackVal, factor) : -32768f; // Channel 1 value at program start
                    data[19] = (short)7; data[20] = progPara.bSyncMode ? (short)1 : (short)0;                                        // sync
                    // This replaces the sync value stored just before it, so position 20 always
                    // goes out as -32768 whatever bSyncMode holds.
                    data[20] = (short)-32768;

                    // With fewer than two tracks, the PV-start value and both channel holdback
                    // values computed above are replaced by -32768 before sending.
                    if (noATracks < 2)
                    {   // two track values are set to not used
                        data[14] = (short)-32768; // program start with PV (channel 1)
                        data[16] = (short)-32768; // Channel 2 value at program start
                        data[18] = (short)-32768; // Channel 1 value at program start
                    }

                    // Every track writes to the same item. Tracks are told apart only by the
                    // channel bits in data[0].
                    if (m_Server != null)
                    {
                        Opc.Da.ItemValue[] items;
                        // whole program, channel 1
                        items = new Opc.Da.ItemValue[1];
                        szItem = m_ItemID;
                        items[0] = new Opc.Da.ItemValue(szItem);
                        items[0].ClientHandle = System.Guid.NewGuid().ToString();
                        items[0].Quality = Opc.Da.Quality.Good;
                        items[0].Value = data;

                        Opc.IdentifiedResult[] result = m_Server.Write(items);
                        if (result != null && result.Length > 0)
                        {
                            // Any rejection stops the remaining tracks and segments. The code is
                            // -12, with the ResultID text in szError.
                            if (result[0].ResultID != Opc.ResultID.S_OK)
                            {
                                szError = string.Format("Readerror Program Parameter: {0}", result[0].ResultID.ToString());
                                return -12;
                            }
                        }
                        else
                        {
                            // -14 means the server returned no result for the program-settings
                            // write.
                            szError = string.Format("Writeerror Program Parameter: No results");
                            return -14;
                        }
                    }
                    else
                    {
                        // With no server, nothing has been sent for any track yet when this is
                        // reached, because the check runs before the first transfer of each track.
                        szError = "Writeerror Program Parameter: No server";
                        return -1;
                    }

                    // Segments start at index 1, so element 0 of the array is never sent. The loop
                    // stops after the first segment with SegType 0. That end segment is still
                    // written, and bReachedEnd is cleared again at the start of each track.
                    for (int sgmNo = 1; sgmNo < segmParameters.Length && !bReachedEnd; sgmNo++)
                    {
                        // Segment Settings
                        data = new object[27];
                        // The layout is five header entries, then id/value pairs filled in order,
                        // with index counting the used slots. With EventOuts included (channel 0
                        // or 16) there are 11 pairs, so 5 + 22 = 27 entries fill the array
                        // exactly. On channel 32 only 25 are used.
                        index = 0;
                        // This is 2 combined with the channel, for example 2 | 32 = 34 for the
                        // second track.
                        data[index++] = (short)(2 | shChannelNo); // parameters
                        data[index++] = (short)nDevAddr;         // address
                        data[index++] = (short)progNo;           // program
                        data[index++] = (short)sgmNo;            // segment
                        data[index++] = szOpcPrefix;                   // prefix to programmer
                        data[index++] = (ushort)0;
                        data[index++] = segmParameters[sgmNo].SegType;  // type of state
                        // Id 4 carries the duration multiplied by fpara and cast to int, so
                        // fractions are cut off: 1.25 with fpara 10 gives 12.
                        data[index++] = (ushort)4;
                        // Type 0 sends -32768 instead of a duration and sets the end flag. This
                        // segment is still written, and the loop stops after it.
                        if (segmParameters[sgmNo].SegType != 0)
                        {  // dwell time
                            data[index++] = (int)(segmParameters[sgmNo].Duration * fpara);
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                            bReachedEnd = true; // last segment (is a dwell time segment)
                        }
                        data[index++] = (ushort)5;
                        // Only type 1 sends a rate. Math.Abs drops the sign after scaling, so -3.5
                        // with factor 10 is sent as 35.
                        if (segmParameters[sgmNo].SegType != 1)
                        {  // ramp rate 
                            data[index++] = (short)-32768; // Set the ramp rate to not used (-32768)
                        }
                        else
                        {
                            data[index++] = Math.Abs(MultiplyValue(segmParameters[sgmNo].Ramprate, factor));
                        }
                        data[index++] = (ushort)6;
                        // Types 0, 3 and 6 send -32768 as the target. Any other type sends the
                        // scaled TargetSP1 on channel 0 or 16 and TargetSP2 on any other channel.
                        if (segmParameters[sgmNo].SegType != 0 &&
                            segmParameters[sgmNo].SegType != 6 &&
                            segmParameters[sgmNo].SegType != 3)
                        {  // Target setpoint
							if (shChannelNo == 0 || shChannelNo == 16)
							{
								data[index++] = MultiplyValue(segmParameters[sgmNo].TargetSP1, factor);
							}
							else
							{
								data[index++] = MultiplyValue(segmParameters[sgmNo].TargetSP2, factor);
							}
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }
                        data[index++] = (ushort)1;
                        // The holdback follows the same type and channel rules as the target but
                        // is sent unscaled.
                        if (segmParameters[sgmNo].SegType != 0 &&
                            segmParameters[sgmNo].SegType != 6 &&
                            segmParameters[sgmNo].SegType != 3)
                        {  // Holdback
							if (shChannelNo == 0 || shChannelNo == 16)
							{
								data[index++] = segmParameters[sgmNo].Holdback1;
							}
							else
							{
								data[index++] = segmParameters[sgmNo].Holdback2;
							}
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }
                        // The goback segment (id 11) and goback cycles (id 12) go out for every
                        // type, unscaled.
                        data[index++] = (ushort)11;
                        data[index++] = segmParameters[sgmNo].GobackSeg;
                        data[index++] = (ushort)12;
                        data[index++] = segmParameters[sgmNo].GobackCycles;
                        // Id 9 carries Waitfor only for type 5. Every other type sends -32768.
                        data[index++] = (ushort)9;
                        if (segmParameters[sgmNo].SegType == 5)
                        {
                            data[index++] = segmParameters[sgmNo].Waitfor;
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }
						// On channels other than 0 and 16, id 8 is left out entirely rather than
						// set to -32768, which makes the array two entries shorter.
						if (shChannelNo == 0 || shChannelNo == 16)
						{
							data[index++] = (ushort)8;
							// Type 6 sends -32768 for the event outputs. Every other type sends
							// EventOuts unchanged.
							if (segmParameters[sgmNo].SegType != 6)
							{
								data[index++] = segmParameters[sgmNo].EventOuts;
							}
							else
							{
								data[index++] = (short)-32768;
							}
						}
                        // Types 0 and 6 send -32768 as the user value. Every other type sends
                        // UserVal scaled by factor.
                        data[index++] = (ushort)15;
                        if (segmParameters[sgmNo].SegType != 0 &&
                            segmParameters[sgmNo].SegType != 6)
                        {  // User value 
                            data[index++] = MultiplyValue(segmParameters[sgmNo].UserVal, factor);
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }
                        // Only a type 0 segment carries EndType. Every other type sends -32768.
                        data[index++] = (ushort)7;
                        if (segmParameters[sgmNo].SegType == 0)
                        {
                            data[index++] = segmParameters[sgmNo].EndType;
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }

                        // only use valid values
                        object[] pData = new object[index];
                        // Copies only the first index entries, so the unused null tail of the
                        // 27-slot array is not sent.
                        for (int i = 0; i < data.Length && i < pData.Length; i++)
                        {
                            pData[i] = data[i];
                        }

                        // transmit the formular
                        if (m_Server != null)
                        {
                            Opc.Da.ItemValue[] items;
                            // whole program, channel 1
                            items = new Opc.Da.ItemValue[1];
                            szItem = m_ItemID;
                            items[0] = new Opc.Da.ItemValue(szItem);
                            items[0].ClientHandle = System.Guid.NewGuid().ToString();
                            items[0].Quality = Opc.Da.Quality.Good;
                            items[0].Value = pData;
                            Opc.IdentifiedResult[] result = m_Server.Write(items);

                            if (result != null && result.Length > 0)
                            {
                                if (result[0].ResultID != Opc.ResultID.S_OK)
                                {
                                    // -2 stops everything, with the failing segment number and the
                                    // ResultID in szError.
                                    szError = string.Format("Writeerror Segment {0} Parameter: {1}", sgmNo, result[0].ResultID.ToString());
                                    return -2;
                                }
                            }
                            else
                            {
                                // -4 means the server returned no result for this segment.
                                szError = string.Format("Writeerror Segment {0} Parameter: No results", sgmNo);
                                return -4;
                            }
                        }
                        else
                        {
                            // With no server at this point the call returns -1, even though the
                            // program settings for this track were already sent.
                            szError = "Writeerror Segment Parameter: No Server";
                            return -1;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception, for example from a null segment entry or a null prefix, ends the
                // call with -1 and only the exception message.
                szError = string.Format("Write Segment Exception {0} ", e.Message);
                return -1;
            }
            // Reached only when every track and every segment up to the end mark was accepted.
            return 0;
        }
        ///<summary>
        /// Write programm values into the eurotherm controller.
        ///</summary>
        public short WriteProgramValues(byte nDevAddr,SegmentParameter240x[] segmParameters, ProgramParameter240x progPara, byte progNo, int noDecs, int noATracks, string szOpcPrefix, ref string szError)
        {
            // arrange the data 
            object[] data = new object[21];
            string szItem = "ProgrammerET";
            // Declared outside the track loop and never cleared inside it. Once one pass reaches a
            // type 0 segment, later passes skip the segment loop and send only the program
            // settings.
            bool bReachedEnd = false;

            // programm parameter
            float fpara = (progPara.dwLU == 0 ? 10.0f :
                        (progPara.dwLU == 1 ? (1f / 6f) :
                        (progPara.dwLU == 2 ? (1f / 360f) : 10f)));

            //default factor used for conversion of values 
            short factor = (short)(noDecs > 0 ? ((noDecs == 4) ? 10000 :
                         ((noDecs == 3) ? 1000 :
                         ((noDecs == 2) ? 100 :
                         ((noDecs == 1) ? 10 : 1)))) : 1);

            // fpara and factor follow the same rules as in the 350x overload, except that the
            // dwell unit comes from dwLU.
            if (szOpcPrefix.IndexOf("NotOPC") == -1)
            {   // direct connection is used, resolution is 1/1000
                fpara = 1000f;
                factor = 1;
            }

            try
            {
                // write the values for all tracks
                for (int track = 0; track < noATracks; track++)
                {

                    short shChannelNo = 0;
                    int index = 0;
                   
 
                        // Every pass uses channel 64. With several tracks, the same program
                        // settings and segments are therefore written once per track.
                        shChannelNo = 64;


                    // Program Settings
                    szError = "";
                    // 15 entries: five header entries and five id/value pairs at 5 to 14. data[0]
                    // is 4 | 64 = 68.
                    data = new object[15];
                    data[0] = (short)(4 | shChannelNo);                // parameters
                    data[1] = (short)nDevAddr;                        // address
                    data[2] = (short)progNo;                            // program
                    data[3] = (short)0;                           // track
                    data[4] = szOpcPrefix;                              // prefix to programmer
                    // Hb goes out unscaled under id 0. Hb_V under id 1 is scaled by factor, and a
                    // zero Hb_V becomes -32768.
                    data[5] = (short)0; data[6] = progPara.Hb;          // value at program start
                    data[7] = (short)1; data[8] = progPara.Hb_V != 0 ? MultiplyValue(progPara.Hb_V, factor) : -32768f;    // rate at program start
                    data[9] = (short)2; data[10] = progPara.rmPU;       // time units for all rates
                    data[11] = (short)3; data[12] = progPara.dwLU;      // time units for all dwell times
                    // As in the 350x overload, a cycle count of 1 is sent as -32768.
                    data[13] = (short)4;data[14] = progPara.CYCn != 1 ? progPara.CYCn : (short)-32768;
                    
                    if (m_Server != null)
                    {
                        Opc.Da.ItemValue[] items;
                        // whole program, channel 1
                        items = new Opc.Da.ItemValue[1];
                        szItem = m_ItemID;
                        items[0] = new Opc.Da.ItemValue(szItem);
                        items[0].ClientHandle = System.Guid.NewGuid().ToString();
                        items[0].Quality = Opc.Da.Quality.Good;
                        items[0].Value = data;

                        Opc.IdentifiedResult[] result = m_Server.Write(items);
                        if (result != null && result.Length > 0)
                        {
                            if (result[0].ResultID != Opc.ResultID.S_OK)
                            {
                                szError = string.Format("Readerror Program Parameter: {0}", result[0].ResultID.ToString());
                                return -12;
                            }
                        }
                        else
                        {
                            szError = string.Format("Writeerror Program Parameter: No results");
                            return -14;
                        }
                    }
                    else
                    {
                        szError = "Writeerror Program Parameter: No server";
                        return -1;
                    }

                    // Starts at index 1 like the 350x loop, so element 0 is never sent, and stops
                    // after the first type 0 segment.
                    for (int sgmNo = 1; sgmNo < segmParameters.Length && !bReachedEnd; sgmNo++)
                    {
                        // Segment Settings
                        data = new object[27];
                        // At most 5 header entries plus 6 pairs, 17 of the 27 slots, are filled.
                        // data[0] is 2 | 64 = 66.
                        index = 0;
                        data[index++] = (short)(2 | shChannelNo); // parameters
                        data[index++] = (short)nDevAddr;         // address
                        data[index++] = (short)progNo;           // program
                        data[index++] = (short)sgmNo;            // segment
                        data[index++] = szOpcPrefix;                   // prefix to programmer
                        data[index++] = (ushort)0;
                        data[index++] = segmParameters[sgmNo].Type;  // type of state
                        data[index++] = (ushort)1;
                        // Types 0 and 3 send -32768 as the target. Every other type sends tGt
                        // scaled by factor, so 150.5 with factor 10 gives 1505.
                        if (segmParameters[sgmNo].Type != 0 && segmParameters[sgmNo].Type != 3)
                        {  // target
                            data[index++] = MultiplyValue(segmParameters[sgmNo].tGt, factor);
                        }
                        else
                        {
                            data[index++] = (short)-32768; // Set the target to not used (-32768)
                        }
                        data[index++] = (ushort)2;
                        // Id 2 holds one value whose meaning depends on the type. Type 1 sends a
                        // scaled absolute rate, types 2 and 3 send a duration times fpara, any
                        // other non-zero type sends -32768, and type 0 sends -32768 and marks the
                        // end.
                        if (segmParameters[sgmNo].Type != 0)
                        {  // time/rate 
                            if (segmParameters[sgmNo].Type == 1)
                            {
                                data[index++] = Math.Abs(MultiplyValue(segmParameters[sgmNo].rAtE, factor));
                            }
                            else if (segmParameters[sgmNo].Type == 2 ||
                                     segmParameters[sgmNo].Type == 3)
                            {
                                // The product stays a float here, while the 350x overload casts
                                // durations to int. So 2.5 with fpara 10 goes out as 25.0.
                                data[index++] = segmParameters[sgmNo].dur * fpara; 
                            }
                            else
                            {
                                data[index++] = (short)-32768; 
                            }
                        }
                        else
                        {
                            data[index++] = (short)-32768; // Set the time/rate to not used (-32768)
                            bReachedEnd = true; // last segment (is a dwell time segment)
                        }
						// Id 3 carries endt only for a type 0 segment.
						data[index++] = (ushort)3;
                        if (segmParameters[sgmNo].Type == 0)
                        {  // end type
                            data[index++] = segmParameters[sgmNo].endt;
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }
                        data[index++] = (ushort)4;
                        // Id 4 carries P_OP for every type except 4.
                        if (segmParameters[sgmNo].Type != 4)
                        {
                            data[index++] = segmParameters[sgmNo].P_OP;
                        }
                        else
                        {
                            data[index++] = (short)-32768;
                        }
                        data[index++] = (ushort)5;
                        // HB is sent unscaled for every segment type.
                        data[index++] = segmParameters[sgmNo].HB;

                        // only use valid values
                        object[] pData = new object[index];
                        // Trims the array to the filled slots, at most 17 here.
                        for (int i = 0; i < data.Length && i < pData.Length; i++)
                        {
                            pData[i] = data[i];
                        }

                        // transmit the formular
                        if (m_Server != null)
                        {
                            Opc.Da.ItemValue[] items;
                            // whole program, channel 1
                            items = new Opc.Da.ItemValue[1];
                            szItem = m_ItemID;
                            items[0] = new Opc.Da.ItemValue(szItem);
                            items[0].ClientHandle = System.Guid.NewGuid().ToString();
                            items[0].Quality = Opc.Da.Quality.Good;
                            items[0].Value = pData;
                            Opc.IdentifiedResult[] result = m_Server.Write(items);

                            if (result != null && result.Length > 0)
                            {
                                if (result[0].ResultID != Opc.ResultID.S_OK)
                                {
                                    // -2 stops every remaining segment and track, with the segment
                                    // number and the ResultID in szError.
                                    szError = string.Format("Writeerror Segment {0} Parameter: {1}", sgmNo , result[0].ResultID.ToString());
                                    return -2;
                                }
                            }
                            else
                            {
                                szError = string.Format("Writeerror Segment {0} Parameter: No results", sgmNo);
                                return -4;
                            }
                        }
                        else
                        {
                            szError = "Writeerror Segment Parameter: No Server";
                            return -1;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception ends the call with -1. Writes already accepted stay in effect on
                // the device.
                szError = string.Format("Write Segment Exception {0} ", e.Message);
                return -1;
            }
            return 0;
        }

        ///<summary>
        /// Read programm values from the eurotherm controller.
        ///</summary>
        public short ReadProgramValues (byte nDevAddr, ref SegmentParameter350x[] segmParameters, ref ProgramParameter350x progPara, byte progNo, int noDecs, int noATracks, string szOPCPrefix, ref string szError)
        {
            // arrange the data 
            object[] data = new object[20];
            string szItem = "ProgrammerET";
            int index = 0;

            //default factor used for conversion of values 
            short factor = (short)(noDecs > 0 ? ((noDecs == 4) ? 10000 :
                         ((noDecs == 3) ? 1000 :
                         ((noDecs == 2) ? 100 :
                         ((noDecs == 1) ? 10 : 1)))) : 1);

            // Each pass writes a program request and reads the reply into progPara. Then, for each
            // segment, it writes a request and reads that reply. The segment replies depend on
            // DwellUnits from the program reply of the same pass, so this order must stay.
            try
            {
                // Read the values for all tracks
                for (int track = 0; track < noATracks; track++)
                {

                    // programm parameters
                    short shChannelNo = 0;
                    index = 0;
                    // Channel selection matches WriteProgramValues, so a read addresses the same
                    // track a write did.
                    if (noATracks == 1)
                    {
                        shChannelNo = 0;
                    }
                    else if (track == 0)
                    {
                        shChannelNo = 16;
                    }
                    else if (track == 1)
                    {
                        shChannelNo = 32;
                    }

                    // Set address, program and track
                    szError = "";
                    // The request reuses the write layout, with 3 in data[0] and the caller's
                    // current values in the value slots. The program fields are then replaced from
                    // the reply. Unlike the write, the sync slot keeps bSyncMode.
                    data = new object[21];
                    // For example, 3 | 16 = 19 for the first of two tracks, or 3 alone for a
                    // single track.
                    data[0] = (short)(3 | shChannelNo);// parameters
                    data[1] = (short)nDevAddr;        // address
                    data[2] = (short)progNo;          // program
                    data[3] = (short)0;               // track
                    data[4] = szOPCPrefix;                  // prefix to programmer
                    data[5] = (short)1; data[6] = progPara.HoldbackVal;  // holdback value at program start
                    data[7] = (short)4; data[8] = progPara.Cycles;      // number of cycles
                    data[9] = (short)2; data[10] = progPara.RampUnits;  // time units for all rates
                    data[11] = (short)3; data[12] = progPara.DwellUnits;// time units for all dwell times
                    data[13] = (short)29; data[14] = progPara.PVStart;   // program start with PV
                    data[15] = (short)31; data[16] = progPara.Ch2HoldbackVal; // Channel 2 value at program start
                    data[17] = (short)32; data[18] = progPara.Ch1HoldbackVal; // Channel 1 value at program start
                    data[19] = (short)7; data[20] = progPara.bSyncMode ? (short)1 : (short)0; // Sync


                    if (m_Server != null)
                    {
                        Opc.Da.ItemValue[] items;

                        items = new Opc.Da.ItemValue[1];
                        szItem = m_ItemID;
                        items[0] = new Opc.Da.ItemValue(szItem);
                        items[0].ClientHandle = System.Guid.NewGuid().ToString();
                        items[0].Quality = Opc.Da.Quality.Good;
                        items[0].Value = data;
                        // This write sends the request, and the Read below fetches the answer from
                        // the same item. The two calls must stay in this order.
                        Opc.IdentifiedResult[] result = m_Server.Write(items);

                        if (result != null && result.Length > 0)
                        {
                            if (result[0].ResultID != Opc.ResultID.S_OK)
                            {
                                szError = string.Format("Readerror Program Parameter: {0}", result[0].ResultID.ToString());
                                // -12 stops the whole read before any segment of this track is
                                // requested.
                                return -12;
                            }
                        }
                        else
                        {
                            szError = string.Format("Readerror Program Parameter: No results");
                            return -14;
                        }

                        // read the program parameters
                        Opc.Da.Item[] itemGet = new Opc.Da.Item[1];
                        itemGet[0] = new Opc.Da.Item();
                        szItem = m_ItemID;
                        itemGet[0].ItemName = szItem;
                        itemGet[0].ItemPath = "";
                        itemGet[0].ClientHandle = System.Guid.NewGuid().ToString();
                        Opc.Da.ItemValueResult[] reads;
                        reads = m_Server.Read(itemGet);

                        // If the reply is missing or not an object array, progPara keeps its
                        // values and the method moves on to the segments without an error. A null
                        // Value makes GetType throw, and the method returns -1.
                        if (reads != null && reads.Length > 0 &&
                            reads[0].Value.GetType() == typeof(object[]))
                        {
                            object[] pData = (object[])(reads[0].Value);
                            // At least 21 entries are needed so that positions 6 to 20 exist.
                            // Values are taken only from even positions, skipping the ids.
                            if (pData.Length >= 21)
                            {
                                // When the prefix lacks "NotOPC", factor becomes 1. Because it is
                                // a local, it stays 1 for the segments and for later tracks of
                                // this call.
                                if (szOPCPrefix.IndexOf("NotOPC") == -1)
                                {   // direct connection is used, resolution is 1/1000
                                    factor = 1;
                                }
                                progPara.HoldbackVal = (float)Opc.Convert.ChangeType(pData[6], progPara.HoldbackVal.GetType());
                                // Example: a raw 255 with noDecs 1 on a "NotOPC" prefix gives
                                // 25.5, and -32768 stays -32768.
                                progPara.HoldbackVal = DivideValue(progPara.HoldbackVal, factor);

                                // Cycles, RampUnits, DwellUnits and PVStart are taken unscaled.
                                progPara.Cycles = (short)Opc.Convert.ChangeType(pData[8], progPara.Cycles.GetType());

                                progPara.RampUnits = (short)Opc.Convert.ChangeType(pData[10], progPara.RampUnits.GetType());

                                progPara.DwellUnits = (short)Opc.Convert.ChangeType(pData[12], progPara.DwellUnits.GetType());

                                progPara.PVStart = (short)Opc.Convert.ChangeType(pData[14], progPara.PVStart.GetType());

                                progPara.Ch2HoldbackVal = (float)Opc.Convert.ChangeType(pData[16], progPara.Ch2HoldbackVal.GetType());
                                progPara.Ch2HoldbackVal = DivideValue(progPara.Ch2HoldbackVal, factor);

                                progPara.Ch1HoldbackVal = (float)Opc.Convert.ChangeType(pData[18], progPara.Ch1HoldbackVal.GetType());
                                progPara.Ch1HoldbackVal = DivideValue(progPara.Ch1HoldbackVal, factor);

                                // The sync entry is converted to bool, and this call does not
                                // rescale it.
                                progPara.bSyncMode = (bool)Opc.Convert.ChangeType(pData[20], progPara.bSyncMode.GetType());
                            }
                            else
                            {
                                szError = string.Format("Readerror Program Parameter: Wrong length ( {0} of return value", pData.Length);
                                // -21 reports a program reply shorter than 21 entries, with its
                                // actual length in szError.
                                return -21;
                            }
                        }
                    }
                    else
                    {
                        szError = string.Format("Readerror Program Parameter: No server");
                        return -1;
                    }


                    // Read the setting of each segment starting with one
                    for (int sgmNo = 1; sgmNo < segmParameters.Length; sgmNo++)
                    {
                        // segment settings

                        data = new object[27];
                        // This loop reads every entry from 1 to the end with no end-segment stop,
                        // so the array length decides how many segments are requested. The request
                        // layout mirrors the write: 1 | channel in data[0], then ids 0, 4, 5, 6,
                        // 1, 11, 12, 9, 8 where present, 15 and 7.
                        index = 0;
                        data[index++] = (short)(1 | shChannelNo);// parameters
                        data[index++] = (short)nDevAddr;        // address
                        data[index++] = (short)progNo;          // program
                        data[index++] = (short)sgmNo;           // segment
                        data[index++] = (szOPCPrefix);                // prefix to programmer
                        data[index++] = (ushort)0;
                        data[index++] = segmParameters[sgmNo].SegType;

                        data[index++] = (ushort)4;
                        // The stored values fill the value slots unscaled. The reply parsing below
                        // then replaces them.
                        data[index++] = segmParameters[sgmNo].Duration;

                        data[index++] = (ushort)5;
                        if (segmParameters[sgmNo].SegType == 1)
                        {
                            data[index++] = segmParameters[sgmNo].Ramprate;
                        }
                        else
                        {
							// Boxed as int, not short, unlike the other -32768 entries in this
							// array.
							data[index++] = -32768; // Special value not used
                        }
                        
						data[index++] = (ushort)6;

                        if (shChannelNo == 0 || shChannelNo == 16)
						{
							data[index++] = segmParameters[sgmNo].TargetSP1;
						}
						else
						{
							data[index++] = segmParameters[sgmNo].TargetSP2;
						}

						data[index++] = (ushort)1;

						if (shChannelNo == 0 || shChannelNo == 16)
						{
							data[index++] = segmParameters[sgmNo].Holdback1;
						}
						else
						{
							data[index++] = segmParameters[sgmNo].Holdback2;
						}

						data[index++] = (ushort)11;
                        data[index++] = segmParameters[sgmNo].GobackSeg;

                        data[index++] = (ushort)12;
                        data[index++] = segmParameters[sgmNo].GobackCycles;

                        data[index++] = (ushort)9;
                        data[index++] = segmParameters[sgmNo].Waitfor;

                        // Id 8 is included on the same channels as in the write. The reply parsing
                        // skips it on the same condition, which keeps later offsets aligned.
                        if (shChannelNo == 0 || shChannelNo == 16)
						{
							data[index++] = (ushort)8;
							data[index++] = segmParameters[sgmNo].EventOuts;
						}

                        data[index++] = (ushort)15;
                        data[index++] = segmParameters[sgmNo].UserVal; 

                        data[index++] = (ushort)7;
                        data[index++] = segmParameters[sgmNo].EndType;

                        // only use valid values
                        object[] pData = new object[index];
                        for (int i = 0; i < data.Length && i < pData.Length; i++)
                        {
                            pData[i] = data[i];
                        }


                        // transmit the formular
                        if (m_Server != null)
                        {
                            Opc.Da.ItemValue[] items;
                            items = new Opc.Da.ItemValue[1];
                            szItem = m_ItemID;
                            items[0] = new Opc.Da.ItemValue(szItem);
                            items[0].ClientHandle = System.Guid.NewGuid().ToString();
                            items[0].Quality = Opc.Da.Quality.Good;
                            items[0].Value = pData;
                            Opc.IdentifiedResult[] result = m_Server.Write(items);
                            if (result != null && result.Length > 0)
                            {
                                if (result[0].ResultID != Opc.ResultID.S_OK)
                                {
                                    // -2 stops the read. Segments already read keep their new
                                    // values in segmParameters.
                                    szError = string.Format("Readerror Segment {0} Parameter: {1}", sgmNo, result[0].ResultID.ToString());
                                    return (short)-2;
                                }
                            }
                            else
                            {
                                szError = string.Format("Readerror Segment Parameter: No results");
                                return (short)-4;
                            }

                            Opc.Da.Item[] itemGet = new Opc.Da.Item[1];
                            itemGet[0] = new Opc.Da.Item();
                            szItem = m_ItemID;
                            itemGet[0].ItemName = szItem;
                            itemGet[0].ItemPath = "";
                            itemGet[0].ClientHandle = System.Guid.NewGuid().ToString();
                            Opc.Da.ItemValueResult[] reads;
                            reads = m_Server.Read(itemGet);

                            // A missing or non-array reply leaves this segment unchanged and moves
                            // on to the next one without an error.
                            if (reads != null && reads.Length > 0 &&
                                reads[0].Value.GetType() == typeof(object[]))
                            {
                                object[] data2 = (object[])(reads[0].Value);
                                // The reply must be at least as long as the request (25 or 27
                                // entries), because fields are read from the same positions.
                                if (data2.Length >= pData.Length)
                                {
                                    // tunit is the inverse of the write's fpara: 0.1 for
                                    // DwellUnits 0, 6 for 1, 360 for 2, and 0.1 otherwise.
                                    // DwellUnits here is the value just read back for this pass.
                                    float tunit = (progPara.DwellUnits == 0 ? 0.1f :
                                               (progPara.DwellUnits == 1 ? 6f :
                                               (progPara.DwellUnits == 2 ? 360f : 0.1f)));

                                    // For a prefix without "NotOPC", durations come back in
                                    // thousandths and values unscaled, matching the 1000 and
                                    // factor 1 used when writing.
                                    if (szOPCPrefix.IndexOf("NotOPC") == -1)
                                    {   // direct connection is used, resolution is 1/1000
                                        factor = 1;
                                        tunit = 0.001f;
                                    }
									
									// 6 entfernt, da auch in diesem Array die Header werte existieren
                                    index = 6;

                                    // Segment-Typ
                                    segmParameters[sgmNo].SegType = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].SegType.GetType());
                                    // Each step of 2 skips an id to reach the next value. The type
                                    // is at 6, duration at 8, rate at 10, setpoint at 12, holdback
                                    // at 14, goback at 16, cycles at 18 and wait at 20, then event
                                    // outputs at 22 where present.
                                    index += 2;

                                    // Segment-Typ abhängiger Wert
                                    segmParameters[sgmNo].Duration = (int)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].Duration.GetType());
                                    // Example: a raw 300 with DwellUnits 0 gives 30, and a raw
                                    // 30000 with a prefix lacking "NotOPC" also gives 30. The int
                                    // cast truncates, so a raw 305 gives 30.
                                    segmParameters[sgmNo].Duration = (int)((float)segmParameters[sgmNo].Duration * tunit);
                                    index += 2;

                                    // Ramprate
                                    segmParameters[sgmNo].Ramprate = (float)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].Ramprate.GetType());
                                    // The rate slot is read for every type. A -32768 placed there
                                    // by the reply passes through DivideValue unchanged.
                                    segmParameters[sgmNo].Ramprate = DivideValue(segmParameters[sgmNo].Ramprate, factor);
                                    index += 2;

                                    // Setpoint
                                    if (shChannelNo == 0 || shChannelNo == 16)
									{
										// Only the setpoint and holdback for this channel are
										// updated. The other channel's fields keep their values.
										segmParameters[sgmNo].TargetSP1 = (float)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].TargetSP1.GetType());
										segmParameters[sgmNo].TargetSP1 = DivideValue(segmParameters[sgmNo].TargetSP1, factor);
										index += 2;

										// Holdback
										segmParameters[sgmNo].Holdback1 = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].Holdback1.GetType());
										// The holdback is taken unscaled, matching the write.
										index += 2;
									}
									else
									{
										segmParameters[sgmNo].TargetSP2 = (float)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].TargetSP2.GetType());
										segmParameters[sgmNo].TargetSP2 = DivideValue(segmParameters[sgmNo].TargetSP2, factor);
										index += 2;

										// Holdback
										segmParameters[sgmNo].Holdback2 = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].Holdback2.GetType());
										index += 2;
									}

                                    // Go back
                                    segmParameters[sgmNo].GobackSeg = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].GobackSeg.GetType());
                                    index += 2;

                                    // Go back cycles
                                    segmParameters[sgmNo].GobackCycles = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].GobackCycles.GetType());
                                    index += 2;

                                    // Wait for
                                    segmParameters[sgmNo].Waitfor = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].Waitfor.GetType());
                                    index += 2;

                                    // Event Outs
									if (shChannelNo == 0 || shChannelNo == 16)
									{
										// Read only on channels 0 and 16, the same condition under
										// which the request included id 8.
										segmParameters[sgmNo].EventOuts = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].EventOuts.GetType());
										index += 2;
									}
									
									// User Value
                                    segmParameters[sgmNo].UserVal = (float)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].UserVal.GetType());
                                    // The user value is divided by factor. For example, 1234 with
                                    // noDecs 2 on a "NotOPC" prefix gives 12.34.
                                    segmParameters[sgmNo].UserVal = DivideValue(segmParameters[sgmNo].UserVal, factor);
                                    index += 2;

                                    // End Type
                                    segmParameters[sgmNo].EndType = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].EndType.GetType());
                                }
                                else
                                {
                                    szError = string.Format("Readerror Segment {0} Parameter: Wrong length ( {1} ) of ret value: ", sgmNo , data2.Length);
                                    // -11 reports a segment reply shorter than its request, with
                                    // the segment number and the length in szError.
                                    return (short)-11;
                                }
                            }

                        }
                        else
                        {
                            szError = string.Format("Readerror Segment {0} Parameter: No Server", sgmNo);
                            return -1;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a failed conversion or a null entry in segmParameters,
                // ends the call with -1.
                szError = string.Format("Exception: {0}", e.Message);
                return (short)-1;
            }

            return 0;
        }

        ///<summary>
        /// Read programm values from the eurotherm controller.
        ///</summary>
        public short ReadProgramValues (byte nDevAddr, ref SegmentParameter240x[] segmParameters, ref ProgramParameter240x progPara, byte progNo, int noDecs, int noATracks, string szOPCPrefix, ref string szError)
        {
            // arrange the data 
            object[] data = new object[20];
            string szItem = "ProgrammerET";
            int index = 0;

            //default factor used for conversion of values 
            short factor = (short)(noDecs > 0 ? ((noDecs == 4) ? 10000 :
                         ((noDecs == 3) ? 1000 :
                         ((noDecs == 2) ? 100 :
                         ((noDecs == 1) ? 10 : 1)))) : 1);

            try
            {
                // Read the values for all tracks
                for (int track = 0; track < noATracks; track++)
                {

                    // programm parameters
                    short shChannelNo = 0;
                    index = 0;
                    
                        // Every pass uses channel 64, so with several tracks the same program and
                        // segments are requested once per track.
                        shChannelNo = 64;

                    // Set address, program and track
                    szError = "";
                    // 15 entries: five header entries and five id/value pairs. data[0] is 3 | 64 =
                    // 67.
                    data = new object[15];
                    data[0] = (short)(3 | shChannelNo);// parameters
                    data[1] = (short)nDevAddr;        // address
                    data[2] = (short)progNo;          // program
                    data[3] = (short)0;               // track
                    data[4] = szOPCPrefix;                  // prefix to programmer
                    data[5] = (short)0; data[6] = progPara.Hb;  // value at program start
                    data[7] = (short)1; data[8] = progPara.Hb_V;// rate at program start
                    data[9] = (short)2; data[10] = progPara.rmPU;// time units for all rates
                    data[11] = (short)3; data[12] = progPara.dwLU;// time units for all dwell times
                    data[13] = (short)4; data[14] = progPara.CYCn;// cycle


                    if (m_Server != null)
                    {
                        Opc.Da.ItemValue[] items;

                        items = new Opc.Da.ItemValue[1];
                        szItem = m_ItemID;
                        items[0] = new Opc.Da.ItemValue(szItem);
                        items[0].ClientHandle = System.Guid.NewGuid().ToString();
                        items[0].Quality = Opc.Da.Quality.Good;
                        items[0].Value = data;
                        Opc.IdentifiedResult[] result = m_Server.Write(items);

                        if (result != null && result.Length > 0)
                        {
                            if (result[0].ResultID != Opc.ResultID.S_OK)
                            {
                                szError = string.Format("Readerror Program Parameter: {0}", result[0].ResultID.ToString());
                                return -12;
                            }
                        }
                        else
                        {
                            szError = string.Format("Readerror Program Parameter: No results");
                            return -14;
                        }

                        // read the program parameters
                        Opc.Da.Item[] itemGet = new Opc.Da.Item[1];
                        itemGet[0] = new Opc.Da.Item();
                        szItem = m_ItemID;
                        itemGet[0].ItemName = szItem;
                        itemGet[0].ItemPath = "";
                        itemGet[0].ClientHandle = System.Guid.NewGuid().ToString();
                        Opc.Da.ItemValueResult[] reads;
                        reads = m_Server.Read(itemGet);

                        if (reads != null && reads.Length > 0 &&
                            reads[0].Value.GetType() == typeof(object[]))
                        {
                            object[] pData = (object[])(reads[0].Value);
                            // At least 15 entries are needed so that value positions 6 to 14
                            // exist.
                            if (pData.Length >= 15)
                            {
                                // Hb is taken unscaled, before factor might be reset below.
                                progPara.Hb = (short)Opc.Convert.ChangeType(pData[6], progPara.Hb.GetType());
                                if (szOPCPrefix.IndexOf("NotOPC") == -1)
                                {   // direct connection is used, resolution is 1/1000
                                    factor = 1;
                                }
                                progPara.Hb_V = (float)Opc.Convert.ChangeType(pData[8], progPara.Hb_V.GetType());
                                // Hb_V is divided by factor. For example, 25 with noDecs 1 on a
                                // "NotOPC" prefix gives 2.5.
                                progPara.Hb_V = DivideValue(progPara.Hb_V, factor);
                                
                                progPara.rmPU = (short)Opc.Convert.ChangeType(pData[10], progPara.rmPU.GetType());
                                
                                progPara.dwLU = (short)Opc.Convert.ChangeType(pData[12], progPara.dwLU.GetType());

                                // A -32768 returned for the cycle count is stored as it is. This
                                // method does not map it back to 1.
                                progPara.CYCn = (short)Opc.Convert.ChangeType(pData[14], progPara.CYCn.GetType());
                            }
                            else
                            {
                                szError = string.Format("Readerror Program Parameter: Wrong length ( {0} of return value", pData.Length);
                                // -21 reports a program reply shorter than 15 entries.
                                return -21;
                            }
                        }
                    }
                    else
                    {
                        szError = string.Format("Readerror Program Parameter: No server");
                        return -1;
                    }


                    // Read the setting of each segment starting with one
                    for (int sgmNo = 1; sgmNo < segmParameters.Length; sgmNo++)
                    {
                        // segment settings

                        data = new object[20];
                        // The request has five pairs with ids 0, 2, 1, 4 and 3, so 15 of the 20
                        // slots are used. data[0] is 1 | 64 = 65.
                        index = 0;
                        data[index++] = (short)(1 | shChannelNo);// parameters
                        data[index++] = (short)nDevAddr;        // address
                        data[index++] = (short)progNo;          // program
                        data[index++] = (short)sgmNo;           // segment
                        data[index++] = szOPCPrefix;                  // prefix to programmer
                        data[index++] = (ushort)0;
                        data[index++] = segmParameters[sgmNo].Type;
                        // Id 2 carries dur for type 2, rAtE for type 1, and an int -32768
                        // otherwise. The slot always exists, which keeps the reply offsets fixed.
                        if (segmParameters[sgmNo].Type == 2)
                        {
                            data[index++] = (ushort)2;
                            data[index++] = segmParameters[sgmNo].dur;
                        }
                        else if (segmParameters[sgmNo].Type == 1)
                        {
                            data[index++] = (ushort)2;
                            data[index++] = segmParameters[sgmNo].rAtE;
                        }
                        else
                        {
                            data[index++] = (ushort)2;
                            data[index++] = -32768; // Special value not used
                        }
                        data[index++] = (ushort)1;
                        data[index++] = segmParameters[sgmNo].tGt;

							data[index++] = (ushort)4;
							data[index++] = segmParameters[sgmNo].P_OP;


                        data[index++] = (ushort)3;
                        data[index++] = segmParameters[sgmNo].endt;


                        // only use valid values
                        object[] pData = new object[index];
                        for (int i = 0; i < data.Length && i < pData.Length; i++)
                        {
                            pData[i] = data[i];
                        }


                        // transmit the formular
                        if (m_Server != null)
                        {
                            Opc.Da.ItemValue[] items;
                            items = new Opc.Da.ItemValue[1];
                            szItem = m_ItemID;
                            items[0] = new Opc.Da.ItemValue(szItem);
                            items[0].ClientHandle = System.Guid.NewGuid().ToString();
                            items[0].Quality = Opc.Da.Quality.Good;
                            items[0].Value = pData;
                            Opc.IdentifiedResult[] result = m_Server.Write(items);
                            if (result != null && result.Length > 0)
                            {
                                if (result[0].ResultID != Opc.ResultID.S_OK)
                                {
                                    szError = string.Format("Readerror Segment {0} Parameter: {1}", sgmNo, result[0].ResultID.ToString());
                                    return (short)-2;
                                }
                            }
                            else
                            {
                                szError = string.Format("Readerror Segment Parameter: No results");
                                return (short)-4;
                            }

                            Opc.Da.Item[] itemGet = new Opc.Da.Item[1];
                            itemGet[0] = new Opc.Da.Item();
                            szItem = m_ItemID;
                            itemGet[0].ItemName = szItem;
                            itemGet[0].ItemPath = "";
                            itemGet[0].ClientHandle = System.Guid.NewGuid().ToString();
                            Opc.Da.ItemValueResult[] reads;
                            reads = m_Server.Read(itemGet);

                            if (reads != null && reads.Length > 0 &&
                                reads[0].Value.GetType() == typeof(object[]))
                            {
                                object[] data2 = (object[])(reads[0].Value);
                                // The reply must have at least the 15 entries of the request.
                                if (data2.Length >= pData.Length)
                                {
                                    // tunit uses the same values as in the 350x read, driven by
                                    // dwLU from the program reply of this pass.
                                    float tunit = (progPara.dwLU == 0 ? 0.1f :
                                               (progPara.dwLU == 1 ? 6f :
                                               (progPara.dwLU == 2 ? 360f : 0.1f)));

                                    if (szOPCPrefix.IndexOf("NotOPC") == -1)
                                    {   // direct connection is used, resolution is 1/1000
                                        factor = 1;
                                        tunit = 0.001f;
                                    }

                                    // The reply keeps the request layout of five header entries
                                    // followed by pairs, so the first value sits at 6.
                                    index = 6;

                                    // segment type offset = 6;
                                    segmParameters[sgmNo].Type = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].Type.GetType());
                                    // The type just read from the reply, not the type in the
                                    // request, decides how the value at 8 is interpreted.
                                    index += 2;
                                    // Type 1 takes the value at 8 as a rate divided by factor.
                                    // Every other type, type 0 included, takes it as dur times
                                    // tunit, so 250 with dwLU 0 gives 25.
                                    if (segmParameters[sgmNo].Type == 1)
                                    {
                                        segmParameters[sgmNo].rAtE = (float)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].rAtE.GetType());
                                        segmParameters[sgmNo].rAtE = DivideValue(segmParameters[sgmNo].rAtE, factor);

                                    }
                                    else
                                    {
                                        segmParameters[sgmNo].dur = (int)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].dur.GetType());
                                        segmParameters[sgmNo].dur = (int)((float)segmParameters[sgmNo].dur * tunit);
                                    }
                                    index += 2;


                                    // The reply order follows the request ids 0, 2, 1, 4, 3, so
                                    // the target is at 10, P_OP at 12 and the end type at 14.
                                    segmParameters[sgmNo].tGt = (float)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].tGt.GetType());
                                    segmParameters[sgmNo].tGt = DivideValue(segmParameters[sgmNo].tGt, factor);
                                    index += 2;

										// P_OP and endt are taken unscaled.
										segmParameters[sgmNo].P_OP = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].P_OP.GetType());
										index += 2;

                                    segmParameters[sgmNo].endt = (short)Opc.Convert.ChangeType(data2[index], segmParameters[sgmNo].endt.GetType());

                                }
                                else
                                {
                                    szError = string.Format("Readerror Segment {0} Parameter: Wrong length ( {1} ) of ret value: ", sgmNo, data2.Length);
                                    // -11 reports a segment reply shorter than its request.
                                    return (short)-11;
                                }
                            }

                        }
                        else
                        {
                            szError = string.Format("Readerror Segment {0} Parameter: No Server", sgmNo);
                            return -1;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                szError = string.Format("Exception: {0}", e.Message);
                return (short)-1;
            }

            // Reached after every track and every segment entry from 1 on has been requested.
            return 0;
        }

        /// <summary>
        /// Undoes the decimal scaling for a short while keeping -32768 as the unused marker.
        /// Integer division truncates toward zero, so 1255 / 100 gives 12 and -1255 / 100 gives
        /// -12. Every factor computed in this class is 1 or a power of ten.
        /// </summary>
        private short DivideValue(short value, short factor)
        {
            if (value == (short)-32768)
            {
                return value;
            }
            return (short)(value / factor);
        }

        /// <summary>
        /// The float version keeps fractions, so 1255 / 100 gives 12.55. Only an exact -32768 is
        /// passed through unchanged.
        /// </summary>
        private float DivideValue(float value, short factor)
        {
            if (value == (float)-32768)
            {
                return value;
            }
            return (float)(value / factor);
        }

        /// <summary>
        /// Scales a short while keeping -32768 as the unused marker. The product is computed as
        /// int, and any product at or below -32768 becomes -32768, so -400 * 100 = -40000 gives
        /// -32768.
        /// </summary>
        private short MultiplyValue(short value, short factor)
        {
            if (value == (short)-32768)
            {
                return value;
            }
            else if (value * factor > (short)-32768)
            {
                return (short)(value * factor);
            }
            else
            {
                return (short)-32768;
            }
        }

        /// <summary>
        /// Float scaling that leaves an exact -32768 alone and multiplies every other value, so
        /// 12.5 * 100 gives 1250.
        /// </summary>
        private float MultiplyValue(float value, short factor)
        {
            if (value == (float)-32768)
            {
                return value;
            }
            return value * factor;
        }

    }
}
