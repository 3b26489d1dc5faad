/*
 * Builds ASCII request frames that read or write start values and program tables of numbered
 * devices, sends each frame by writing a byte array to one OPC DA item, and for reads fetches the
 * reply from that same item and parses it back into floats. Each request method builds its frame
 * in a fixed-size byte buffer and copies it, with a trailing NUL, into an array of exact size. It
 * then writes that array through m_Server and maps failures to negative short codes; 0 means
 * success or that no server is set. Read methods write their request before reading, because the
 * reply comes back through the same item. Values travel as text: analog values as decimals with a
 * point, digital values as strings of 0/1 digits, and times scaled by a time base through x_ft on
 * write and x_ToSec on read. A non-negative nCoNr switches writes and reply parsing to the second
 * frame layout handled by the KS94-named methods.
 */
namespace TordeVel
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;
    using System.Data;

    /// <summary>
    /// Keeps no state between calls besides the server and item ID set in the constructor. Every
    /// read is a write of a request followed by a read of the same item.
    /// </summary>
    public class ReadWriteKSx
    {
        #region Konstanten

        // Control codes
        private const byte STX = 0x02;
        /// <summary>
        /// CheckProgramRetString cuts replies at the first byte with this value. The frame builders
        /// write their control bytes as literals instead.
        /// </summary>
        private const byte ETX = 0x03;
        private const byte EOT = 0x04;
        private const byte ENQ = 0x05;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;

        /// <summary>
        /// Sentinel for an empty entry. x_f and both x_f_d overloads turn it into 0, and
        /// x_d_f(float) returns 0 for it, while x_ft and x_ToSec pass it through unchanged. The
        /// comparison is exact, so only -32000 itself counts.
        /// </summary>
        private const float fSPACE = -32000;

        #endregion

        /// <summary>
        /// <para>Member Functions:</para>
        /// <list type="bullet">
        /// <item>
        ///  <term>public ReadWriteKSx(Opc.Da.Server server, byte nIfc)</term>
        ///  <description>Class constructor.</description>
        /// </item>
        /// </list>
        /// </summary> 
        #region Actions and Events

        public ReadWriteKSx(Opc.Da.Server server, byte nIfc)
        {
            // A null server is accepted. The request methods then build their frames but send
            // nothing and return 0.
            m_Server = server;
            // The item ID is a fixed prefix followed by the decimal interface number, so nIfc 3
            // gives a name ending in "_3". Every request and reply of this instance goes through
            // that single item.
            m_ItemID = "PELRAVEL_Internals/ISO1745EngTool_" + nIfc.ToString();
        }

        #endregion Actions and Events

        /// <summary>
        /// <para>Member Functions:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>public short WriteStartWert(byte nDevAddr, short nBlkNo, float fValue, bool bDigitalTrack)</term>
        /// <description>Writes deceleration start value.</description>
        /// </item>
        /// <item>
        /// <term>public short ReadStartWert(byte nDevAddr, short nBlkNo, ref float fStartWert, bool bDigitalTrack)</term>
        /// <description>Reads deceleration start value.</description>
        /// </item>
        /// <item>
        /// <term>public short WriteProgramValues(byte nDevAddr, short nBlkNo, float[] fSetValues, float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)</term>
        /// <description>Writes cold stand deceleration program values.</description>
        /// </item>
        /// <item>
        /// <term>public short ReadProgramValues(byte nDevAddr, short nBlkNo, ref float[] fSetValues, ref float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)</term>
        /// <description>Reads cold stand deceleration program values.</description>
        /// </item>
        /// </list>
        /// </summary> 
        #region Actions and Events

        public short WriteStartWert(byte nDevAddr, short nBlkNo, float fValue, bool bDigitalTrack)
        {
            // Frame traced for device 5, block 3, analog value 12.5: 'K', EOT, "05", STX,
            // "41,3,20=12.5", NUL. The 256-byte buffer caps the frame, and writing past it throws
            // inside the try, which returns -1.
            Byte[] bytes = new Byte[256];
            byte[] baTmp;
            int i = 0;

            try
            {

                bytes[i++] = 0x4b;  // K
                bytes[i++] = 0x04;  // EOT

                baTmp = GetBytesFromIntValue(nDevAddr);
                // A one-digit address gets a leading '0', so addresses 0 to 9 go out as "00" to
                // "09". Two- and three-digit addresses are copied as they are.
                if (baTmp.Length == 1)
                {
                    bytes[i++] = 0x30;  // '0'
                    bytes[i++] = baTmp[0];
                }
                else
                {
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }

                }
                // The command text follows STX. ReadStartWert builds the same command field
                // without STX.
                bytes[i++] = 0x02;  // STX
                bytes[i++] = 0x34;//'4';
                bytes[i++] = 0x31;//'1';
                bytes[i++] = 0x2c;//',';
                baTmp = GetBytesFromIntValue((int)nBlkNo);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                bytes[i++] = 0x2c;//',';
                bytes[i++] = 0x32;//'2';
                bytes[i++] = 0x30;//'0';
                bytes[i++] = 0x3d;//'=';

                // Analog tracks send the decimal value, with fSPACE sent as 0. Digital tracks send
                // 0 to 255 as a 0/1 digit string with no leading zeros: 5 becomes "101" and 200
                // becomes "11001000".
                if (!bDigitalTrack)
                {
                    baTmp = GetBytesFromFloatValue(x_f(fValue));
                }
                else
                {
                    int iAnalog = x_f_d(fValue);
                    baTmp = GetBytesFromIntValue(iAnalog);
                }
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                // The NUL is not counted in i, but the copy loop below runs to j <= i, so it is
                // still included in bytesOPC.
                bytes[i] = 0x00;//'\0';

                Byte[] bytesOPC = new Byte[i + 1];
                for (int j = 0; j <= i; j++)
                {
                    bytesOPC[j] = bytes[j];
                }

                // Without a server the frame is discarded and 0 is returned, the same code as
                // success.
                if (m_Server != null)
                {
                    // Building the item values which are to be written.
                    Opc.Da.ItemValue[] values = new Opc.Da.ItemValue[1];
                    values[0] = new Opc.Da.ItemValue(m_ItemID);
                    // A new GUID string serves as the client handle on each call. The result is
                    // taken from index 0, not matched by handle.
                    values[0].ClientHandle = Guid.NewGuid().ToString();
                    values[0].Quality = Opc.Da.Quality.Good;
                    values[0].Value = bytesOPC;

                    // Only the first result is checked: a result other than S_OK gives -2, and a
                    // null or empty result array gives -4.
                    Opc.IdentifiedResult[] results = m_Server.Write(values);

                    if (results != null && results.Length > 0)
                    {
                        if (results[0].ResultID != Opc.ResultID.S_OK)
                        {
                            return -2;
                        }

                    }
                    else
                    {
                        return -4;
                    }
                }
            }
            catch
            {
                // Every exception, including a buffer overrun or a server failure, is reported as
                // -1 without logging.
                return -1;
            }
            return 0;
        }

        public short ReadStartWert(byte nDevAddr, short nBlkNo, ref float fStartWert, bool bDigitalTrack)
        {
            // The request carries the same command field as WriteStartWert, but with no STX and no
            // '=' or value. For device 5, block 3 it is 'K', EOT, "05", "41,3,20", NUL.
            Byte[] bytes = new Byte[256];
            byte[] baTmp;
            int i = 0;
            try
            {
                bytes[i++] = 0x4b;  // K
                bytes[i++] = 0x04;  // EOT
                baTmp = GetBytesFromIntValue(nDevAddr);
                if (baTmp.Length == 1)
                {
                    bytes[i++] = 0x30;  // '0'
                    bytes[i++] = baTmp[0];
                }
                else
                {
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }

                }

                bytes[i++] = 0x34;//'4';
                bytes[i++] = 0x31;//'1';
                bytes[i++] = 0x2c;//',';
                baTmp = GetBytesFromIntValue((int)nBlkNo);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                bytes[i++] = 0x2c;//',';
                bytes[i++] = 0x32;//'2';
                bytes[i++] = 0x30;//'0';
                bytes[i] = 0x00;//'\0';

                Byte[] bytesOPC = new Byte[i + 1];
                for (int j = 0; j <= i; j++)
                {
                    bytesOPC[j] = bytes[j];
                }
                if (m_Server != null)
                {
                    // Building the item values which are to be written.
                    Opc.Da.ItemValue[] values = new Opc.Da.ItemValue[1];
                    Opc.Da.Item[] items = new Opc.Da.Item[1];

                    values[0] = new Opc.Da.ItemValue(m_ItemID);
                    values[0].ClientHandle = Guid.NewGuid().ToString();
                    values[0].Quality = Opc.Da.Quality.Good;
                    values[0].Value = bytesOPC;

                    // The request has to be written before the read below. The reply is then read
                    // back from the same item, so the read returns whatever the item holds after
                    // this write.
                    Opc.IdentifiedResult[] results = m_Server.Write(values);

                    if (results != null && results.Length > 0)
                    {
                        if (results[0].ResultID != Opc.ResultID.S_OK)
                        {
                            return -2;
                        }

                    }
                    else
                    {
                        return -4;
                    }

                    items[0] = new Opc.Da.Item();
                    items[0].ClientHandle = Guid.NewGuid().ToString();
                    items[0].ItemName = m_ItemID;
                    items[0].ItemPath = "";
                    Opc.Da.ItemValueResult[] itemValues;

                    itemValues = m_Server.Read(items);
                    if (itemValues != null && itemValues.Length > 0)
                    {
                        // -3 when the read itself fails or the returned quality is not Good. -5
                        // further down when the server returns no read result at all.
                        if (itemValues[0].ResultID != Opc.ResultID.S_OK || itemValues[0].Quality != Opc.Da.Quality.Good)
                        {
                            return -3;
                        }
                        // GetStringFromBytes returns null for any value that is not a byte array,
                        // which leads to -6 below. Otherwise the string carries an extra trailing
                        // NUL.
                        string sValue = GetStringFromBytes(itemValues[0].Value);

                        // -6 for a missing, blank or under-three-character reply. -7 if it does
                        // not start with "41="; the rest after those three characters is the value
                        // text, so "41=12.5" yields "12.5".
                        if (sValue == null || sValue.Trim() == "" || sValue.Length < 3)
                        {
                            return -6;
                        }

                        if (sValue.Substring(0, 3) != "41=")
                        {
                            return -7;

                        }
                        string sStartValue = sValue.Substring(3);

                        // Formatting 1.1 under the current culture and taking the character at
                        // index 1 gives the culture's decimal separator, for example ',' under
                        // German settings. Both ',' and '.' in the reply are then replaced by it,
                        // so Convert.ToSingle, which parses with the current culture, reads "12.5"
                        // and "12,5" alike.
                        double d1 = 1.1;
                        string s1 = d1.ToString("0.0");
                        string c2 = s1.Substring(1, 1);
                        sStartValue = sStartValue.Replace(",", c2);
                        sStartValue = sStartValue.Replace(".", c2);

                        // fStartWert is assigned only in this branch or the next, after all reply
                        // checks pass. On any error code the caller's value stays as it was.
                        if (!bDigitalTrack)
                        {
                            fStartWert = Convert.ToSingle(sStartValue);
                        }
                        else
                        {
                            // Digital replies are 0/1 digit strings read with the rightmost digit
                            // worth 1, so "101" gives 5 and "11001000" gives 200.
                            fStartWert = x_d_f(sStartValue);
                        }
                    }
                    else
                    {
                        return -5;
                    }
                }
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        public short WriteProgramValues(byte nDevAddr, short nBlkNo, float[] fSetValues, float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)
        {
            // The buffer is 4096 bytes because the frame grows with both arrays. Writing past it
            // throws and returns -1.
            Byte[] bytes = new Byte[4096];
            byte[] baTmp;
            int i = 0;

            try
            {

                // A non-negative nCoNr hands the whole request to WriteProgramKS94Values. Only
                // negative values use the layout built below.
                if (nCoNr >= 0)
                {
                    return WriteProgramKS94Values(nDevAddr, nBlkNo, fSetValues, fTimeValues, nTimeBase, bDigitalTrack, nCoNr);
                }

                bytes[i++] = 0x4b;  // K
                bytes[i++] = 0x04;  // EOT
                baTmp = GetBytesFromIntValue(nDevAddr);
                if (baTmp.Length == 1)
                {
                    bytes[i++] = 0x30;  // '0'
                    bytes[i++] = baTmp[0];
                }
                else
                {
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }

                }


                // Frame traced for device 5, block 7, times {60,120}, setpoints {10,20}, time base
                // 1, analog: 'K', EOT, "05", STX, "B2,7=25,4,1,10,2,20,0", NUL.
                bytes[i++] = 0x02;  // STX
                bytes[i++] = 0x42;// 'B';
                bytes[i++] = 0x32;//'2';
                bytes[i++] = 0x2c;//',';
                baTmp = GetBytesFromIntValue(nBlkNo);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                bytes[i++] = 0x3d;//'=';
                // The field after '=' is 25 for analog tracks and 28 for digital ones.
                // CheckProgramRetString expects the same number in the reply prefix.
                if (!bDigitalTrack)
                {
                    baTmp = GetBytesFromIntValue(25);
                }
                else
                {
                    baTmp = GetBytesFromIntValue(28);
                }
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }

                bytes[i++] = 0x2c;//',';
                // The count field is the sum of both array lengths. A null array throws here,
                // which gives -1.
                baTmp = GetBytesFromIntValue(fSetValues.Length + fTimeValues.Length);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }

                bytes[i++] = 0x2c;//',';

                float fVal;
                int iVal;
                int l, k, n;
                // Pairs are written time first, then setpoint, each followed by a comma, for as
                // long as both arrays still have entries. k and l move in step with n.
                for (n = 0, l = 0, k = 0; (n < fTimeValues.Length) && (n < fSetValues.Length); n++)
                {
                    fVal = fTimeValues[k++];
                    // Times use the non-KS94 factors: unchanged for time base 0 and divided by 60
                    // for base 1, so 60 and 120 go out as "1" and "2" at base 1.
                    baTmp = GetBytesFromFloatValue(x_ft(fVal, nTimeBase, false));
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }

                    bytes[i++] = 0x2c;//',';

                    fVal = fSetValues[l++];
                    // Setpoints are encoded exactly as in WriteStartWert: analog values as
                    // decimals with fSPACE sent as 0, digital values as 0/1 digit strings.
                    if (!bDigitalTrack)
                    {
                        baTmp = GetBytesFromFloatValue(x_f(fVal));
                    }
                    else
                    {
                        iVal = x_f_d(fVal);
                        baTmp = GetBytesFromIntValue(iVal);
                    }
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }
                    bytes[i++] = 0x2c;//',';


                }
                // A closing '0' field follows the last comma, so the value list ends in "...,20,0"
                // in the trace above.
                bytes[i++] = 0x30;//'0';
                bytes[i] = 0x00;//'\0';

                Byte[] bytesOPC = new Byte[i + 1];
                for (int j = 0; j <= i; j++)
                {
                    bytesOPC[j] = bytes[j];
                }

                if (m_Server != null)
                {
                    // Building the item values which are to be written.
                    Opc.Da.ItemValue[] values = new Opc.Da.ItemValue[1];
                    values[0] = new Opc.Da.ItemValue(m_ItemID);
                    values[0].ClientHandle = Guid.NewGuid().ToString();
                    values[0].Quality = Opc.Da.Quality.Good;
                    values[0].Value = bytesOPC;

                    Opc.IdentifiedResult[] results = m_Server.Write(values);

                    if (results != null && results.Length > 0)
                    {
                        if (results[0].ResultID != Opc.ResultID.S_OK)
                        {
                            return -2;
                        }

                    }
                    else
                    {
                        return -4;
                    }
                }
            }
            catch
            {
                return -1;
            }

            return 0;
        }

        public short WriteProgramKS94Values(byte nDevAddr, short nBlkNo, float[] fSetValues, float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)
        {
            // Frame traced for device 5, CoNr 1, block 11, analog: 'K', EOT, "05", STX,
            // "B2,1,11=90,13,", then the setpoints, then the times, then NUL.
            Byte[] bytes = new Byte[4096];
            byte[] baTmp;
            int i = 0;

            try
            {

                bytes[i++] = 0x4b;  // K
                bytes[i++] = 0x04;  // EOT
                baTmp = GetBytesFromIntValue(nDevAddr);
                if (baTmp.Length == 1)
                {
                    bytes[i++] = 0x30;  // '0'
                    bytes[i++] = baTmp[0];
                }
                else
                {
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }

                }

                bytes[i++] = 0x02;  // STX
                bytes[i++] = 0x42;// 'B';
                bytes[i++] = 0x32;//'2';
                bytes[i++] = 0x2c;//',';
                // Here nCoNr precedes the block number, while WriteProgramValues sends only the
                // block.
                baTmp = GetBytesFromIntValue(nCoNr);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                bytes[i++] = 0x2c;//',';
                baTmp = GetBytesFromIntValue(nBlkNo);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                bytes[i++] = 0x3d;//'=';
                // A fixed 90 follows '='. Analog frames then carry 13 for blocks 11, 15 and 19 and
                // 10 for all others. Digital frames carry "0," and then 21 for blocks 13, 17 and
                // 21 and 20 for all others. CheckProgramKS94RetString requires exactly this prefix
                // in the reply.
                baTmp = GetBytesFromIntValue(90);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }

                bytes[i++] = 0x2c;//',';
                if (!bDigitalTrack)
                {
                    switch (nBlkNo)
                    {
                        case 11:
                        case 15:
                        case 19:
                            baTmp = GetBytesFromIntValue(13);
                            break;
                        default:
                            baTmp = GetBytesFromIntValue(10);
                            break;
                    }
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }
                    bytes[i++] = 0x2c;//',';
                }
                else
                {
                    baTmp = GetBytesFromIntValue(0);
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }
                    bytes[i++] = 0x2c;//',';



                    switch (nBlkNo)
                    {
                        case 13:
                        case 17:
                        case 21:
                            baTmp = GetBytesFromIntValue(21);
                            break;
                        default:
                            baTmp = GetBytesFromIntValue(20);
                            break;
                    }
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }
                    bytes[i++] = 0x2c;//',';
                }

                int k = 0, l = 0;
                float fVal;
                // Analog order is all setpoints and then all times, the same order
                // CheckProgramKS94RetString reads back.
                if (!bDigitalTrack)
                {

                    for (int j = 0; j < fSetValues.Length; j++)
                    {
                        fVal = fSetValues[k++];

                        if (!bDigitalTrack)
                        {

                            // Only the first ten setpoints go through x_f, which sends fSPACE as
                            // 0. Later ones are written as given.
                            if (j < 10)
                            {
                                baTmp = GetBytesFromFloatValue(x_f(fVal));
                            }
                            else
                            {
                                baTmp = GetBytesFromFloatValue(fVal);
                            }
                        }
                        else
                        {
                            baTmp = GetBytesFromIntValue(x_f_d(fVal, 4), 4);
                        }

                        foreach (byte b in baTmp)
                        {
                            bytes[i++] = b;
                        }
                        bytes[i++] = 0x2c;//',';
                    }
                    for (int j = 0; j < fTimeValues.Length; j++)
                    {
                        fVal = fTimeValues[l++];
                        if (j < 10)
                        {
                            // The first ten times use the KS94 factors: divided by 60 for base 0
                            // and by 3600 for base 1, so 120 at base 0 becomes "2". Later times
                            // are written unscaled.
                            baTmp = GetBytesFromFloatValue(x_ft(fVal, nTimeBase, true));
                        }
                        else
                        {
                            baTmp = GetBytesFromFloatValue(fVal);
                        }
                        foreach (byte b in baTmp)
                        {
                            bytes[i++] = b;
                        }
                        // No comma follows the last time, so the frame ends directly after that
                        // value and its NUL.
                        if (j < (fTimeValues.Length - 1))
                        {
                            bytes[i++] = 0x2c;//',';
                        }
                    }
                }
                else
                {
                    // Digital order is the reverse: every time followed by a comma, then the
                    // setpoints.
                    k = 0;
                    l = 0;

                    for (int j = 0; j < fTimeValues.Length; j++)
                    {
                        fVal = fTimeValues[l++];
                        if (j < 10)
                        {
                            baTmp = GetBytesFromFloatValue(x_ft(fVal, nTimeBase, true));
                        }
                        else
                        {
                            baTmp = GetBytesFromFloatValue(fVal);
                        }
                        foreach (byte b in baTmp)
                        {
                            bytes[i++] = b;
                        }
                        bytes[i++] = 0x2c;//',';
                    }
                    for (int j = 0; j < fSetValues.Length; j++)
                    {
                        fVal = fSetValues[k++];

                        if (!bDigitalTrack)
                        {

                            if (j < 10)
                            {
                                baTmp = GetBytesFromFloatValue(x_f(fVal));
                            }
                            else
                            {
                                baTmp = GetBytesFromFloatValue(fVal);
                            }
                        }
                        else
                        {
                            // Digital setpoints take four places with bit 0 leftmost and zero
                            // padding. 3 becomes "1100" and 8 becomes "0001", and bits above bit 3
                            // are dropped.
                            baTmp = GetBytesFromIntValue(x_f_d(fVal, 4), 4);
                        }

                        foreach (byte b in baTmp)
                        {
                            bytes[i++] = b;
                        }
                        // No comma after the last setpoint, matching the analog branch's handling
                        // of its last time.
                        if (j < (fSetValues.Length - 1))
                        {
                            bytes[i++] = 0x2c;//',';
                        }
                    }
                }


                bytes[i] = 0x00;//'\0';

                Byte[] bytesOPC = new Byte[i + 1];
                for (int j = 0; j <= i; j++)
                {
                    bytesOPC[j] = bytes[j];
                }

                if (m_Server != null)
                {
                    // Building the item values which are to be written.
                    Opc.Da.ItemValue[] values = new Opc.Da.ItemValue[1];
                    values[0] = new Opc.Da.ItemValue(m_ItemID);
                    values[0].ClientHandle = Guid.NewGuid().ToString();
                    values[0].Quality = Opc.Da.Quality.Good;
                    values[0].Value = bytesOPC;

                    Opc.IdentifiedResult[] results = m_Server.Write(values);

                    if (results != null && results.Length > 0)
                    {
                        if (results[0].ResultID != Opc.ResultID.S_OK)
                        {
                            return -2;
                        }

                    }
                    else
                    {
                        return -4;
                    }
                }
            }
            catch
            {
                return -1;
            }

            return 0;
        }

        public short ReadProgramValues(byte nDevAddr, short nBlkNo, ref float[] fSetValues, ref float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)
        {
            // The request is "B2,", an optional CoNr with a comma, then the block, with no STX.
            // For device 5, block 7 it is 'K', EOT, "05", "B2,7", NUL.
            Byte[] bytes = new Byte[256];

            byte[] baTmp;
            int i = 0;
            try
            {
                bytes[i++] = 0x4b;  // K
                bytes[i++] = 0x04;  // EOT
                baTmp = GetBytesFromIntValue(nDevAddr);
                if (baTmp.Length == 1)
                {
                    bytes[i++] = 0x30;  // '0'
                    bytes[i++] = baTmp[0];
                }
                else
                {
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }

                }

                bytes[i++] = 0x42;//'B';
                bytes[i++] = 0x32;//'2';
                bytes[i++] = 0x2c;//',';
                // CoNr is sent only when greater than zero, while the reply parser takes the KS94
                // path for any nCoNr of zero or more. With 0, the request therefore carries no
                // CoNr, but the reply is checked against "B2,0,block=...".
                if (nCoNr > 0)
                {
                    baTmp = GetBytesFromIntValue(nCoNr);
                    foreach (byte b in baTmp)
                    {
                        bytes[i++] = b;
                    }
                    bytes[i++] = 0x2c;//',';
                }
                baTmp = GetBytesFromIntValue(nBlkNo);
                foreach (byte b in baTmp)
                {
                    bytes[i++] = b;
                }
                bytes[i] = 0x00;//'\0';

                Byte[] bytesOPC = new Byte[i + 1];
                for (int j = 0; j <= i; j++)
                {
                    bytesOPC[j] = bytes[j];
                }

                short nRet;

                if (m_Server != null)
                {
                    // Building the item values which are to be written.
                    Opc.Da.ItemValue[] values = new Opc.Da.ItemValue[1];
                    Opc.Da.Item[] items = new Opc.Da.Item[1];

                    values[0] = new Opc.Da.ItemValue(m_ItemID);
                    values[0].ClientHandle = Guid.NewGuid().ToString();
                    values[0].Quality = Opc.Da.Quality.Good;
                    values[0].Value = bytesOPC;

                    // The request is written first, and the reply is read back from the same item
                    // afterwards.
                    Opc.IdentifiedResult[] results = m_Server.Write(values);

                    if (results != null && results.Length > 0)
                    {
                        if (results[0].ResultID != Opc.ResultID.S_OK)
                        {
                            return -2;
                        }

                    }
                    else
                    {
                        return -4;
                    }

                    items[0] = new Opc.Da.Item();
                    items[0].ClientHandle = Guid.NewGuid().ToString();
                    items[0].ItemName = m_ItemID;
                    items[0].ItemPath = "";
                    Opc.Da.ItemValueResult[] itemValues;

                    itemValues = m_Server.Read(items);
                    if (itemValues != null && itemValues.Length > 0)
                    {
                        if (itemValues[0].ResultID != Opc.ResultID.S_OK || itemValues[0].Quality != Opc.Da.Quality.Good)
                        {
                            return -3;
                        }

                        string sValue = GetStringFromBytes(itemValues[0].Value);
                        // The parser replaces both arrays with new ones only once the reply prefix
                        // has been accepted. Its code, 0 or -7 to -10, is returned unchanged.
                        nRet = CheckProgramRetString(sValue, nBlkNo, ref fSetValues, ref fTimeValues, nTimeBase, bDigitalTrack, nCoNr);
                        return nRet;
                    }
                    else
                    {
                        return -5;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is logged through DebugInfo.AddMessageToLogFile before -1
                // is returned.
                DebugInfo.AddMessageToLogFile(1, "ReadProgramValues: " + ex.Message);
                return -1;
            }
            // Reached only when m_Server is null: nothing is sent and both arrays are left as the
            // caller passed them.
            return 0;
        }

        private short CheckProgramRetString(string retString, short nBlkNo, ref float[] fSetValues, ref float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)
        {
            // Returns 0 with both arrays filled; -7 for a blank reply; -8 if the reply is shorter
            // than the expected prefix; -9 if neither accepted prefix matches; -10 on any
            // exception, including those raised in the KS94 parser; otherwise that parser's own
            // code.
            string sPref;
            try
            {
                if (retString == null || retString.Trim() == "")
                {
                    return -7;
                }

                // fix fo the 0 has no print problem, should be corrected in KS_94
                int i = retString.IndexOf("B2,");
                // Text before the first "B2," is dropped, so "xxB2,7,0=..." becomes "B2,7,0=...".
                // A reply that starts with "B2," or lacks it entirely is kept as is.
                if (i != -1 && i > 0)
                {
                    retString = retString.Substring(i);
                }


                // The reply is cut at the first ETX. This also removes anything after it, such as
                // the NUL that GetStringFromBytes appends.
                i = retString.IndexOf(Convert.ToChar(ETX));
                if (i != -1 && i > 0)
                {
                    retString = retString.Substring(0, i);
                }

                // From here on nCoNr is negative, since any other value has gone to the KS94
                // parser.
                if (nCoNr >= 0)
                {
                    return CheckProgramKS94RetString(retString, nBlkNo, ref fSetValues, ref fTimeValues, nTimeBase, bDigitalTrack, nCoNr);

                }
                string sPref2;
                if (!bDigitalTrack)
                {
                    if (nCoNr < 0)
                    {
                        // Two prefixes are accepted, differing only in "0" or "00" before '='.
                        // Block 7 analog allows "B2,7,0=25,20," or "B2,7,00=25,20,". Digital
                        // replies carry 28 in place of 25.
                        sPref = "B2," + nBlkNo.ToString() + ",0=25,20,";
                        sPref2 = "B2," + nBlkNo.ToString() + ",00=25,20,";
                    }
                    else
                    {
                        switch (nBlkNo)
                        {
                            case 11:
                            case 15:
                            case 19:
                                sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90," + "13,";
                                break;
                            default:
                                sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90," + "10,";
                                break;
                        }
                        sPref2 = sPref;
                    }
                }
                else
                {

                    if (nCoNr < 0)
                    {
                        sPref = "B2," + nBlkNo.ToString() + ",0=28,20,";
                        sPref2 = "B2," + nBlkNo.ToString() + ",00=28,20,";
                    }
                    else
                    {
                        switch (nBlkNo)
                        {
                            case 13:
                            case 17:
                            case 21:
                                sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90,0," + "21,";
                                break;
                            default:
                                sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90,0," + "20,";
                                break;
                        }
                        sPref2 = sPref;
                    }
                }

                // Only the first prefix's length is checked here. A reply that fails the first
                // prefix and is shorter than the second makes Substring throw, which ends as -10.
                if (retString.Length < sPref.Length)
                {
                    return -8;

                }

                if (retString.Substring(0, sPref.Length) != sPref)
                {
                    if (retString.Substring(0, sPref2.Length) != sPref2)
                    {
                        DebugInfo.AddMessageToLogFile(1, "CheckProgramRetString: " + retString + " Exspected prefix: " + sPref + " prefix2: " + sPref2);
                        return -9;
                    }
                    else
                    {
                        // Whichever prefix matched decides where the value text starts.
                        sPref = sPref2;
                    }
                }

                string sValue = retString.Substring(sPref.Length);

                // For example "1,10,2,20,0\0" splits into the five tokens "1", "10", "2", "20" and
                // "0\0".
                string[] tb = sValue.Split(new char[] { ',' });

                int iSet = 0, iTime = 0, iVal = 0;

                double d1 = 1.1;
                string s1 = d1.ToString("0.0");
                string c2 = s1.Substring(1, 1);



                // Each array gets half the token count, rounded down, so five tokens give two
                // slots each. The bounds checks below ignore surplus tokens.
                fTimeValues = new float[tb.Length / 2];
                fSetValues = new float[tb.Length / 2];
                string sStartValue;
                foreach (string st in tb)
                {
                    // A token of '0' followed by NUL is skipped without advancing iSet.
                    // GetStringFromBytes ends every string with a NUL, so a closing '0' field at
                    // the end of a reply without ETX takes this form.
                    if (st != "0\0")
                    {
                        sStartValue = st.Replace(",", c2);
                        sStartValue = st.Replace(".", c2);
                        // Tokens alternate by position: even ones are times, converted back with
                        // the non-KS94 factors (times 60 for base 1), and odd ones are setpoints.
                        // Tracing "1,10,2,20,0\0" at base 1, analog, gives times {60,120} and
                        // setpoints {10,20}.
                        if ((iSet % 2) == 0)
                        {
                            if (iTime < fTimeValues.Length)
                            {
                                fTimeValues[iTime++] = x_ToSec(Convert.ToSingle(sStartValue), nTimeBase, false);
                            }
                        }
                        else
                        {
                            if (iVal < fSetValues.Length)
                            {
                                if (!bDigitalTrack)
                                {
                                    fSetValues[iVal++] = Convert.ToSingle(sStartValue);
                                }
                                else
                                {
                                    // Digital setpoints are 0/1 strings read with the rightmost
                                    // digit worth 1, so "11001000" gives 200.
                                    fSetValues[iVal++] = x_d_f(sStartValue);
                                }
                            }
                        }
                        iSet++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Both the exception message and the reply text are logged so a failed parse can
                // be matched to its input.
                DebugInfo.AddMessageToLogFile(1, "CheckProgramRetString: " + ex.Message);
                DebugInfo.AddMessageToLogFile(1, "CheckProgramRetString, retstring: " + retString);
                return -10;
            }

            return 0;
        }

        private short CheckProgramKS94RetString(string retString, short nBlkNo, ref float[] fSetValues, ref float[] fTimeValues, short nTimeBase, bool bDigitalTrack, short nCoNr)
        {
            // Has no try block of its own, so a parse exception propagates to
            // CheckProgramRetString and becomes -10. Unlike that method, it accepts one exact
            // prefix and no alternative.
            string sPref;
            if (retString == null || retString.Trim() == "")
            {
                return -7;
            }
            if (!bDigitalTrack)
            {
                // The prefix mirrors the header written by WriteProgramKS94Values, so CoNr 1,
                // block 11, analog expects "B2,1,11=90,13,".
                switch (nBlkNo)
                {
                    case 11:
                    case 15:
                    case 19:
                        sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90," + "13,";
                        break;
                    default:
                        sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90," + "10,";
                        break;

                }
            }
            else
            {
                switch (nBlkNo)
                {
                    case 13:
                    case 17:
                    case 21:
                        sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90,0," + "21,";
                        break;
                    default:
                        sPref = "B2," + nCoNr.ToString() + "," + nBlkNo.ToString() + "=90,0," + "20,";
                        break;
                }

            }

            if (retString.Length < sPref.Length)
            {
                return -8;

            }

            if (retString.Substring(0, sPref.Length) != sPref)
            {
                return -9;
            }
            string sValue = retString.Substring(sPref.Length);

            string[] tb = sValue.Split(new char[] { ',' });

            int iSet = 0, iTime = 0, iVal = 0;

            // Same culture decimal separator trick as in ReadStartWert, so values parse under the
            // current culture.
            double d1 = 1.1;
            string s1 = d1.ToString("0.0");
            string c2 = s1.Substring(1, 1);

            string sStartValue;
            // Analog layout: the setpoints come first, then the times. There are 14 setpoints for
            // blocks 11, 15 and 19 and 11 for all other blocks, and always one time fewer than setpoints.
            if (!bDigitalTrack)
            {
                int nTimeNo;
                if (nBlkNo == 11 || nBlkNo == 15 || nBlkNo == 19)
                {
                    nTimeNo = 14;
                }
                else
                {
                    nTimeNo = 11;
                }
                // Both arrays are replaced before the tokens are read. A reply with too few tokens
                // still returns full-length arrays whose unfilled entries are 0.
                fTimeValues = new float[nTimeNo - 1];
                fSetValues = new float[nTimeNo];
                foreach (string st in tb)
                {
                    if (st != "0\0")
                    {

                        sStartValue = st.Replace(",", c2);
                        sStartValue = st.Replace(".", c2);
                        // The first nTimeNo tokens fill the setpoints as read. Later tokens are
                        // times: the first ten are converted back with the KS94 factors (times 60
                        // for base 0, 3600 for base 1), and any later ones are taken as read. "2"
                        // at base 0 gives 120.
                        if (iSet < nTimeNo)
                        {
                            fSetValues[iVal++] = Convert.ToSingle(sStartValue);
                        }
                        else
                        {
                            // Time tokens beyond the end of the array are ignored.
                            if (iTime < fTimeValues.Length)
                            {
                                if (iTime < 10)
                                {
                                    fTimeValues[iTime++] = x_ToSec(Convert.ToSingle(sStartValue), nTimeBase, true);
                                }
                                else
                                {
                                    fTimeValues[iTime++] = Convert.ToSingle(sStartValue);
                                }
                            }
                        }
                        iSet++;
                    }
                }
            }
            else
            {
                // Digital layout: ten times come first, then the setpoints. There are 11 setpoints
                // for blocks 13, 17 and 21 and 10 for all other blocks.
                int nTimeNo;
                if (nBlkNo == 13 || nBlkNo == 17 || nBlkNo == 21)
                {
                    nTimeNo = 11;
                }
                else
                {
                    nTimeNo = 10;
                }
                // Ten time slots are fixed. The first ten tokens fill them with the KS94 factors,
                // the next ones up to nTimeNo become setpoints, and any further tokens are
                // dropped.
                fTimeValues = new float[10];
                fSetValues = new float[nTimeNo];
                foreach (string st in tb)
                {
                    if (st != "0\0")
                    {
                        sStartValue = st.Replace(",", c2);
                        sStartValue = st.Replace(".", c2);
                        if (iSet < 10)
                        {
                            fTimeValues[iTime++] = x_ToSec(Convert.ToSingle(sStartValue), nTimeBase, true);
                        }
                        else
                        {
                            if (iVal < nTimeNo)
                            {
                                // The pattern has bit 0 leftmost, as written, so it is reversed
                                // before conversion.
                                char[] acBits = sStartValue.ToCharArray();
                                Array.Reverse(acBits);
                                // A setpoint written as 3 arrives as "1100", is reversed to
                                // "0011", and x_d_f(string) turns that into 3, so a write followed
                                // by a read returns the same value.
                                fSetValues[iVal++] = x_d_f(new string(acBits));
                            }
                        }
                        iSet++;
                    }
                }

            }
            return 0;
        }

        #endregion Actions and Events

        /// <summary>
        /// <para>Member Functions:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>private byte[] GetBytesFromIntValue(int iVal)</term>
        /// <description>Converts int to byte array.</description>
        /// </item>
        /// <item>
        /// <term>private byte[] GetBytesFromIntValue(int iVal, int noDigits)</term>
        /// <description>Converts int to byte array with defined input count.</description>
        /// </item>
        /// <item>
        /// <term>private byte[] GetBytesFromFloatValue(float fVal)</term>
        /// <description>Converts float to byte array.</description>
        /// </item>
        /// <item>
        /// <term>private string GetStringFromBytes(object bytes)</term>
        /// <description>Converts object to string.</description>
        /// </item>
        /// <item>
        /// <term>private float x_f(float f)</term>
        /// <description>Converts float to float. The SPACE becomes 0.</description>
        /// </item>
        /// <item>
        /// <term>private int x_f_d(float f)</term>
        /// <description>Converts analogue track float to digital 8 bit integer.</description>
        /// </item>
        /// <item>
        /// <term>private int x_f_d(float f, int noBits)</term>
        /// <description>Converts analogue track float of defined bit size to digital 8 bit integer.</description>
        /// </item>
        /// <item>
        /// <term>private float x_d_f(float f)</term>
        /// <description>Converts 8 digit float to float.</description>
        /// </item>
        /// <item>
        /// <term>private float x_ft(float f, short nTimeBase, bool bKS94)</term>
        /// <description>Converts float time to time base time.</description>
        /// </item>
        /// <item>
        /// <term>private float x_ToSec(float f, short nTimeBase, bool bKS94)</term>
        /// <description>Converts float time to seconds.</description>
        /// </item>
        /// </list>
        /// </summary> 
        #region Helper

        /// <summary>
        /// Converts int to byte array.
        /// </summary>
        /// <param name="iVal">Int value to be converted.</param>
        /// <returns>Converted byte array.</returns>
        private byte[] GetBytesFromIntValue(int iVal)
        {
            // 7 gives the single byte '7' and 123 gives "123". The address padding in the request
            // methods tests the length of this result.
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            string sVal = iVal.ToString("0");
            sVal = sVal.Replace(',', '.');
            byte[] bt = asciiEncoding.GetBytes(sVal);
            return bt;
        }

        /// <summary>
        /// Converts int to byte array with defined input count.
        /// </summary>
        /// <param name="iVal">Int value to be converted.</param>
        /// <param name="noDigits">Number of digits to be written. Missing values are BCD coded.</param>
        /// <returns>Converted byte array.</returns>
        private byte[] GetBytesFromIntValue(int iVal, int noDigits)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            string sVal = iVal.ToString("0");
            string sFormat = null;

            // sFormat gets one '0' per digit, so 4 gives "0000" and 101 is written as "0101". With
            // noDigits zero or less, sFormat stays null and the plain "0" format is kept.
            for (int i = 0; i < noDigits; i++)
            {
                sFormat += "0";
            }
            if (!string.IsNullOrEmpty(sFormat))
            {
                sVal = iVal.ToString(sFormat);
            }

            sVal = sVal.Replace(',', '.');
            byte[] bt = asciiEncoding.GetBytes(sVal);
            return bt;
        }

        /// <summary>
        /// Converts float to byte array.
        /// </summary>
        /// <param name="fVal">Float value to be converted.</param>
        /// <returns>Converted byte array.</returns>
        private byte[] GetBytesFromFloatValue(float fVal)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            // Up to four fractional digits are kept, with rounding and trailing zeros dropped:
            // 12.34567 gives "12.3457" and 12.5 gives "12.5". A culture that writes ',' as its
            // decimal separator still produces a point here.
            string sVal = fVal.ToString("0.####");
            sVal = sVal.Replace(',', '.');
            byte[] bt = asciiEncoding.GetBytes(sVal);
            return bt;
        }

        /// <summary>
        /// Converts object to string.
        /// </summary>
        /// <param name="bytes">Object that contains the string.</param>
        /// <returns>Converted string.</returns>
        private string GetStringFromBytes(object bytes)
        {
            Byte[] bt = new Byte[1];
            char[] ch = null;
            string sRetString = null;

            // Any value that is not a byte array, including null, gives null.
            if (bytes != null && bytes.GetType() == typeof(Byte[]) && bytes.GetType().IsArray == true)
            {
                Decoder dec = Encoding.ASCII.GetDecoder();
                bt = (Byte[])bytes;
                // The char buffer is one slot longer than the input and that last slot stays '\0',
                // so every returned string ends in an extra NUL: the bytes of "41=5" give
                // "41=5\0". The ASCII decoder turns bytes above 127 into '?'.
                ch = new char[bt.Length + 1];
                dec.GetChars(bt, 0, bt.Length, ch, 0);
                foreach (char c in ch)
                {
                    sRetString = sRetString + c;
                }
            }

            return sRetString;
        }

        /// <summary>
        /// Converts float to float. The SPACE becomes 0.
        /// </summary>
        /// <param name="f">Float value to be converted.</param>
        /// <returns>Converted value.</returns>
        private float x_f(float f)
        {
            // The comparison is exact: only -32000 becomes 0, and every other value, including
            // -32000.5, passes unchanged.
            if (f != fSPACE)
            {
                return f;
            }
            return 0;
        }

        /// <summary>
        /// Converts analogue track float to digital 8 bit integer.
        /// </summary>
        /// <param name="f">Float value to be converted.</param>
        /// <returns>Converted value.</returns>
        private int x_f_d(float f)
        {
            int iRetVal = 0;

            if (f == fSPACE)
            {
                return 0;
            }

            // The value is truncated toward zero, then each binary place from 128 down to 1 is
            // written as a decimal digit. 200 gives 11001000 (128+64+8) and 5 gives 101. Inputs
            // above 255 put a digit of 2 or more in the top place, so 300 gives 20101100.
            int iVal = (int)f;

            int times = iVal / 128;

            iVal = iVal % 128;

            iRetVal = iRetVal + (times * 10000000);

            times = iVal / 64;

            iVal = iVal % 64;

            iRetVal = iRetVal + (times * 1000000);

            times = iVal / 32;

            iVal = iVal % 32;

            iRetVal = iRetVal + (times * 100000);

            times = iVal / 16;

            iVal = iVal % 16;

            iRetVal = iRetVal + (times * 10000);

            times = iVal / 8;

            iVal = iVal % 8;

            iRetVal = iRetVal + (times * 1000);

            times = iVal / 4;

            iVal = iVal % 4;

            iRetVal = iRetVal + (times * 100);

            times = iVal / 2;

            iVal = iVal % 2;

            iRetVal = iRetVal + (times * 10);

            iRetVal = iRetVal + iVal;

            return iRetVal;
        }

        /// <summary>
        /// Converts analogue track float of defined bit size to digital 8 bit integer.
        /// </summary>
        /// <param name="f">Float value to be converted.</param>
        /// <param name="noBits">Bit size.</param>
        /// <returns>Converted value.</returns>
        private int x_f_d(float f, int noBits)
        {
            int iRetVal = 0;
            // The weights run from 10^(noBits-1) down to 1 while the tested bit rises from bit 0,
            // so bit 0 lands in the leftmost digit. With noBits 4, 3 gives 1100 and 8 gives 1,
            // which GetBytesFromIntValue pads to "0001". Bits at or above noBits are ignored.
            int iWeigth = (int)Math.Pow(10.0, (double)noBits - 1);

            if (f == fSPACE)
            {
                return 0;
            }

            int iVal = (int)f;
            for (int i = 0; i < noBits; i++)
            {
                int iBit = 1 << i;
                if ((iVal & iBit) == iBit)
                {
                    iRetVal = iRetVal + iWeigth;
                }

                iWeigth /= 10;
            }
            return iRetVal;
        }

        /// <summary>
        /// Converts 8 digit float to float.
        /// </summary>
        /// <param name="f">Float to be converted.</param>
        /// <returns>Converted float.</returns>
        private float x_d_f(float f)
        {
            float retVal = 0;

            if (f == fSPACE)
            {
                return 0;
            }

            // The value is printed with eight places, the leftmost worth 128, so 101 becomes
            // "00000101" and gives 5. Digits other than '1' count as 0.
            string sVal = f.ToString("00000000");

            if (sVal.Substring(0, 1) == "1")
            {
                retVal = retVal + 128;
            }
            if (sVal.Substring(1, 1) == "1")
            {
                retVal = retVal + 64;
            }
            if (sVal.Substring(2, 1) == "1")
            {
                retVal = retVal + 32;
            }
            if (sVal.Substring(3, 1) == "1")
            {
                retVal = retVal + 16;
            }

            if (sVal.Substring(4, 1) == "1")
            {
                retVal = retVal + 8;
            }
            if (sVal.Substring(5, 1) == "1")
            {
                retVal = retVal + 4;
            }
            if (sVal.Substring(6, 1) == "1")
            {
                retVal = retVal + 2;
            }
            if (sVal.Substring(7, 1) == "1")
            {
                retVal = retVal + 1;
            }

            return retVal;
        }

        /// <summary>
        /// Converts 8 digit string to float.
        /// </summary>
        /// <param name="dStr">String to be converted.</param>
        /// <returns>Converted float.</returns>
        private float x_d_f(string dStr)
        {
            float retVal = 0;
            if (string.IsNullOrEmpty(dStr))
            {
                return 0;
            }

            // Whitespace at both ends, commas and NULs are removed. Digits are then read from the
            // right with weights 1, 2, 4 and so on, and any character other than '1' counts as 0.
            // "1100" gives 12 and "0011" gives 3; longer strings simply keep doubling the weight.
            string sVal = dStr.Trim();
            sVal = sVal.Replace(",", "");
            sVal = sVal.Replace("\0", "");
            int l = sVal.Length;
            int i = l - 1;
            int k = 1;
            while (i >= 0)
            {
                if (sVal.Substring(i, 1) == "1")
                {
                    retVal = retVal + k;
                }
                i--;
                k *= 2;
            }

            return retVal;
        }

        /// <summary>
        /// Converts float time to time base time.
        /// </summary>
        /// <param name="f">Time to be converted.</param>
        /// <param name="nTimeBase">Time base.</param>
        /// <param name="bKS94">Is machine type should be taken into account.</param>
        /// <returns>The converted time.</returns>
        private float x_ft(float f, short nTimeBase, bool bKS94)
        {
            // fSPACE passes through so that an empty time stays recognisable. Base 0 keeps
            // non-KS94 times and divides KS94 times by 60, base 1 divides by 60 or 3600, and any
            // other base leaves the value unchanged. 120 at base 1, non-KS94, gives 2.
            if (f == fSPACE)
            {
                return fSPACE;
            }

            if (nTimeBase == 0)
            {
                if (!bKS94)
                {
                    return f;
                }
                else
                {
                    return f / 60.0f;
                }
            }
            else if (nTimeBase == 1)
            {
                if (!bKS94)
                {
                    return f / 60.0f;
                }
                else
                {
                    return f / 3600.0f;
                }
            }
            return f;
        }

        /// <summary>
        /// Converts float time to seconds.
        /// </summary>
        /// <param name="f">Time to be converted.</param>
        /// <param name="nTimeBase">Time base.</param>
        /// <param name="bKS94">Is machine type should be taken into account.</param>
        /// <returns>The converted time.</returns>
        private float x_ToSec(float f, short nTimeBase, bool bKS94)
        {
            // Inverse of x_ft for the same arguments: it multiplies by 60 or 3600 where x_ft
            // divides, so converting a time one way and back returns it, up to float rounding, for
            // bases 0 and 1.
            if (f == fSPACE)
            {
                return fSPACE;
            }

            if (nTimeBase == 0)
            {
                if (!bKS94)
                {
                    return f;
                }
                else
                {
                    return f * 60.0f;
                }
            }
            else if (nTimeBase == 1)
            {
                if (!bKS94)
                {
                    return f * 60.0f;
                }
                else
                {
                    return f * 3600.0f;
                }
            }
            return f;
        }
        #endregion Helper

        /// <summary>
        /// <para>Member Data:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>private Opc.Da.Server m_Server</term>
        /// <description>Opc server needed for communication.</description>
        /// </item>
        /// <item>
        /// <term>private string m_ItemID</term>
        /// <description>Identification of the tag to be read.</description>
        /// </item>
        /// </list>
        /// </summary> 
        #region Member Data

        private Opc.Da.Server m_Server;
        /// <summary>
        /// Set once in the constructor. Every Write and Read uses it as the item name, so requests
        /// and replies share this one item.
        /// </summary>
        private string m_ItemID;

        #endregion Member Data
    }
}
