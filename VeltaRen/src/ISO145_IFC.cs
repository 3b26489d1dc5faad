using System;
using System.Text;

namespace VeltaRen
{
    /// <summary>
    /// Client for an ISO 1745 style ASCII protocol over either a serial port or a TCP socket,
    /// chosen once in the constructor. Numbers travel as ASCII text; read requests end with ENQ,
    /// write frames are wrapped in STX...ETX followed by a block check byte.
    /// </summary>
    class ISO145_IFC
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const byte EOT = 0x04;
        private const byte ENQ = 0x05;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;

        private SerialComm m_SerComm;
        private SERIALCOMMPARA m_SerPara;
        private EthernetComm m_EthComm;
        private bool m_bSerialComm = true;

        /// <summary>
        /// Only the transport chosen here is created, so only the matching Open overload works; the
        /// other returns -7.
        /// </summary>
        public ISO145_IFC(bool bSerialComm)
        {
            m_bSerialComm = bSerialComm;
            if (bSerialComm)
                m_SerComm = new SerialComm();
            else
                m_EthComm = new EthernetComm();
        }

        public short Open(SERIALCOMMPARA commPara)
        {
            if (m_SerComm == null)
            {
                return -7;
            }
            m_SerPara = commPara;
            return m_SerComm.Open(commPara);
        }

        /// <summary>
        /// A SERIALCOMMPARA is still created here because the receive loop takes its timeout from
        /// it on both transports.
        /// </summary>
        public int Open(string szIp, int iPort, int nTimeOut)
        {
            if (m_EthComm == null)
            {
                return -7;
            }
            else
            {
                m_SerPara = new SERIALCOMMPARA();
                m_SerPara.TimeOut = nTimeOut;
                return m_EthComm.CreateSocket(szIp, iPort, nTimeOut);
            }
        }

        public short Close()
        {
            if (m_bSerialComm)
            {
                if (m_SerComm == null)
                {
                    return -6;
                }
                m_SerComm.Close();
            }
            else
            {
                if (m_EthComm == null)
                {
                    return -6;
                }
                m_EthComm.CloseSocket();
            }
            return 0;
        }

        /// <summary>
        /// Request is EOT, address, code, comma, function block number, comma, function number,
        /// ENQ. Reply must start with the code as two digits and "="; for code 7 that is "07=".
        /// Returns 0, the transport code, -6 for a short reply or -7 for a wrong prefix.
        /// </summary>
        public int RealRead(short nAddr, short nFbNr, short nFNr, short nCode, ref float fVal)
        {
            byte[] MsgOut = new byte[256];
            int iLen = 0;

            try
            {
                MsgOut[iLen++] = EOT;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nAddr, true);
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nCode, true);
                MsgOut[iLen++] = 44;//Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFbNr, true);
                MsgOut[iLen++] = 44;//Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFNr, true);
                MsgOut[iLen++] = ENQ;

                // The ENQ frame is sent exactly iLen bytes long, without a trailing zero.
                byte[] MsgReal = new byte[iLen];
                byte[] MsgIn = new byte[1024];
                int nByteIn = 0;

                for (int i = 0; i < iLen; i++)
                {
                    MsgReal[i] = MsgOut[i];
                }

                int rc = AliDir(MsgReal, ref MsgIn, MsgIn.Length, ref nByteIn);
                if (rc != 0)
                {
                    // fVal is set to -9999.9 only when the transport fails; on -6 or -7 it is left
                    // unchanged.
                    fVal = -9999.9f;
                    return rc;
                }
                string retString = GetStringFromBytes(MsgIn);
                if (string.IsNullOrEmpty(retString) || retString.Length < 4 /*code,=,val*/)
                {
                    return -6;
                }
                if (retString.Substring(0, 3) != nCode.ToString("00") + "=")
                {
                    return -7;
                }

                string valStr = retString.Substring(3);

                fVal = GetValueFromStr(valStr);
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message, Ex);
            }
            return 0;
        }

        /// <summary>
        /// Write frame: EOT, address, STX, code, block number, function number, "=", value, ETX,
        /// check byte, then a trailing 0 that is also sent.
        /// </summary>
        public int RealWrite(short nAddr, short nFbNr, short nFNr, short nCode, float fVal)
        {
            byte[] MsgOut = new byte[256];
            int iLen = 0;

            try
            {
                MsgOut[iLen++] = EOT;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nAddr, true);
                MsgOut[iLen++] = STX;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nCode, true);
                MsgOut[iLen++] = 44;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFbNr, true);
                MsgOut[iLen++] = 44;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFNr, true);
                MsgOut[iLen++] = 61;//=
                iLen = GetBytesFromFloatValue(ref MsgOut, iLen, fVal);
                MsgOut[iLen++] = ETX;
                // Check covers from index 3 up to but not including the ETX, skipping STX bytes.
                // For a two-digit address index 3 is the STX, so the check starts just after it.
                MsgOut[iLen++] = GetBCC(MsgOut, 3, iLen - 4, 0);
                MsgOut[iLen] = 0;

                byte[] MsgReal = new byte[iLen + 1];
                byte[] MsgIn = new byte[1024];
                int nByteIn = 0;

                for (int i = 0; i <= iLen; i++)
                {
                    MsgReal[i] = MsgOut[i];
                }

                int rc = AliDir(MsgReal, ref MsgIn, MsgIn.Length, ref nByteIn);


                return rc;
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message, Ex);
            }
        }

        /// <summary>
        /// Reads a function block. The reply is split on commas: code, block number, function
        /// number "=" type, real count, that many reals, integer count, that many integers. 113
        /// means a malformed or mismatched header; conversion errors are rethrown.
        /// </summary>
        public int FbRead(short nAddr, short nFbNr, short nFNr, short nCode, ref ICS_FB_RB fbRead)
        {

            byte[] MsgOut = new byte[256];
            int iLen = 0;

            try
            {
                MsgOut[iLen++] = EOT;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nAddr, true);
                iLen = GetFbCode(ref MsgOut, iLen, nCode);
                MsgOut[iLen++] = 44; //Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFbNr, true);
                MsgOut[iLen++] = 44; //Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFNr, true);
                MsgOut[iLen++] = ENQ;
                MsgOut[iLen] = 0;


                byte[] MsgReal = new byte[iLen + 1];
                byte[] MsgIn = new byte[1024];
                int nByteIn = 0;

                for (int i = 0; i <= iLen; i++)
                {
                    MsgReal[i] = MsgOut[i];
                }

                int rc = AliDir(MsgReal, ref MsgIn, MsgIn.Length, ref nByteIn);
                if (rc != 0)
                {
                    return rc;
                }

                string retString = GetStringFromBytes(MsgIn);
                string[] resTextLines = retString.Split(',');
                if (resTextLines.Length < 5)
                {
                    return 113;
                }
                // The code, block number and function number must echo the request, so a reply
                // meant for another request is rejected.
                if (resTextLines[0] != GetFbStr(nCode) ||
                    resTextLines[1] != nFbNr.ToString("00") ||
                    resTextLines[2].IndexOf(nFNr.ToString("00") + "=") == -1)
                {
                    return 113;
                }

                int posEqu = resTextLines[2].IndexOf("=");
                byte tyFb = Convert.ToByte((resTextLines[2].Substring(posEqu + 1)));
                if (tyFb <= 0)
                {
                    return 113;
                }
                fbRead.fb_typ_nr = tyFb;

                byte nrReal = Convert.ToByte(resTextLines[3]);
                fbRead.nr_real = nrReal;
                int iPos = 4;

                // Stops at the lesser of the sent count, the array size and the fields available,
                // so a short reply leaves later entries unchanged.
                for (int j = 0; j < nrReal && j < fbRead.data_real.Length && (j + iPos) < resTextLines.Length; j++, iPos++)
                {
                    fbRead.data_real[j] = GetValueFromStr(resTextLines[iPos]);
                }

                // iPos now points just after the last real read; if the reply was cut short this
                // index may be past the end and Convert throws.
                byte nrInt = Convert.ToByte(resTextLines[iPos]);
                fbRead.nr_int = nrInt;
                iPos++;
                for (int j = 0; j < nrInt && j < fbRead.data_int.Length && (j + iPos) < resTextLines.Length; j++, iPos++)
                {
                    fbRead.data_int[j] = Convert.ToInt16(resTextLines[iPos]);
                }

            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message, Ex);
            }
            return 0;
        }

        /// <summary>
        /// Writes a function block in the same field order FbRead parses: type, real count, reals,
        /// integer count, integers. Fields are separated by commas.
        /// </summary>
        public int FbWrite(short nAddr, short nFbNr, short nFNr, short nCode, ICS_FB_RB fbWrite)
        {
            byte[] MsgOut = new byte[256];
            int iLen = 0;

            try
            {
                MsgOut[iLen++] = EOT;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nAddr, true);
                MsgOut[iLen++] = STX;
                iLen = GetFbCode(ref MsgOut, iLen, nCode);
                MsgOut[iLen++] = 44; //Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFbNr, true);
                MsgOut[iLen++] = 44; //Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFNr, true);

                MsgOut[iLen++] = 61; //'='
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, fbWrite.fb_typ_nr, false);
                MsgOut[iLen++] = 44; //Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, fbWrite.nr_real, false);

                for (int i = 0; i < fbWrite.nr_real && i < fbWrite.data_real.Length; i++)
                {
                    MsgOut[iLen++] = 44; //Komma
                    iLen = GetBytesFromFloatValue(ref MsgOut, iLen, fbWrite.data_real[i]);
                }

                MsgOut[iLen++] = 44; //Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, fbWrite.nr_int, false);

                for (int i = 0; i < fbWrite.nr_int && i < fbWrite.data_int.Length; i++)
                {
                    MsgOut[iLen++] = 44; //Komma
                    iLen = GetBytesFromIntValue(ref MsgOut, iLen, fbWrite.data_int[i], false);
                }


                MsgOut[iLen++] = ETX;
                // Here the check covers iLen - 3 bytes, which includes the ETX, unlike RealWrite.
                MsgOut[iLen++] = GetBCC(MsgOut, 3, iLen - 3, 0);
                MsgOut[iLen] = 0;

                byte[] MsgReal = new byte[iLen + 1];
                byte[] MsgIn = new byte[1024];
                int nByteIn = 0;

                for (int i = 0; i <= iLen; i++)
                {
                    MsgReal[i] = MsgOut[i];
                }

                int rc = AliDir(MsgReal, ref MsgIn, MsgIn.Length, ref nByteIn);
                if (rc != 0)
                {
                    return rc;
                }

            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message, Ex);
            }
            return 0;
        }

        /// <summary>
        /// Reads block 0: first field holds state_1, second state_2, the rest fill data_real in
        /// order. Outputs are reset first so unsent fields read as 0 and -31000.
        /// </summary>
        public int Block_0_Read(short nAddr, ref PCI_BLOCK_0 block_0)
        {
            byte[] MsgOut = new byte[256];
            int iLen = 0;

            int i;
            try
            {
                block_0.state_1 = 0;
                block_0.state_2 = 0;
                block_0.state_3 = 0;
                for (i = 0; i < block_0.data_real.Length; i++)
                {
                    block_0.data_real[i] = -31000f;
                }

                MsgOut[iLen++] = EOT;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nAddr, true);
                iLen = GetFbCode(ref MsgOut, iLen, 0);
                MsgOut[iLen++] = ENQ;
                MsgOut[iLen] = 0;

                byte[] MsgReal = new byte[iLen + 1];
                byte[] MsgIn = new byte[1024];
                int nByteIn = 0;

                for (int j = 0; j <= iLen; j++)
                {
                    MsgReal[j] = MsgOut[j];
                }

                int rc = AliDir(MsgReal, ref MsgIn, MsgIn.Length, ref nByteIn);
                if (rc != 0)
                {
                    return rc;
                }

                string retString = GetStringFromBytes(MsgIn);
                string[] resTextLines = retString.Split(',');
                int indx = 0;
                int posEqu = 0;
                foreach (string tline in resTextLines)
                {
                    // More than ten fields gives -106; a field without "=" gives -107.
                    if (indx > 9)
                    {
                        return -106;
                    }

                    posEqu = tline.IndexOf("=");
                    if (posEqu != -1)
                    {
                        if (indx == 0)
                        {
                            // Only the low seven bits of each state value are kept.
                            block_0.state_1 = (byte)((Convert.ToByte(GetValueFromStr(tline.Substring(posEqu + 1)))) & (0x7F));
                        }
                        else if (indx == 1)
                        {
                            block_0.state_2 = (byte)((Convert.ToByte(GetValueFromStr(tline.Substring(posEqu + 1)))) & (0x7F));
                        }
                        else
                        {
                            if ((indx - 2) < block_0.data_real.Length)
                            {
                                block_0.data_real[indx - 2] = GetValueFromStr(tline.Substring(posEqu + 1));
                            }
                        }
                    }
                    else
                    {
                        return -107;
                    }

                    indx++;
                }

            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message, Ex);
            }
            return 0;
        }

        /// <summary>
        /// Reads up to ten consecutive values. The code is masked to its high nibble, and each
        /// reply field must be numbered code base plus its position from 1: with nCode 0x25 the
        /// fields must start "33=", "34=" and so on.
        /// </summary>
        public int BlockRealRead(short nAddr, short nFbNr, short nFNr, short nCode, ref float[] fVal)
        {
            byte[] MsgOut = new byte[256];
            int iLen = 0;

            try
            {
                MsgOut[iLen++] = EOT;
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nAddr, true);
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nCode & 0xF0, true);
                MsgOut[iLen++] = 44;//Komma
                iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFbNr, true);
                // A function number of 0 or less is left out of the request.
                if (nFNr > 0)
                {
                    MsgOut[iLen++] = 44;//Komma
                    iLen = GetBytesFromIntValue(ref MsgOut, iLen, nFNr, true);
                }
                MsgOut[iLen++] = ENQ;

                byte[] MsgReal = new byte[iLen];
                byte[] MsgIn = new byte[1024];
                int nByteIn = 0;

                for (int i = 0; i < iLen; i++)
                {
                    MsgReal[i] = MsgOut[i];
                }

                int rc = AliDir(MsgReal, ref MsgIn, MsgIn.Length, ref nByteIn);
                if (rc != 0)
                {
                    // On a transport error every output slot is set to -9999.9 so stale values are
                    // not mistaken for fresh ones.
                    for (int i = 0; i < fVal.Length; i++)
                    {
                        fVal[i] = -9999.9f;
                    }
                    return rc;
                }

                string retString = GetStringFromBytes(MsgIn);
                string[] resTexts = retString.Split(',');

                int iFNr = 0;  //'Zaehler Funktionen

                foreach (string resTextLine in resTexts)
                {
                    if (iFNr > 9 || iFNr >= fVal.Length)
                    {
                        return -106;
                    }
                    int addNum = (nCode & 0xF0) + (iFNr + 1);

                    if (resTextLine.Substring(0, 3) == addNum.ToString("00") + "=")
                    {
                        string valStr = resTextLine.Substring(3).Trim();
                        fVal[iFNr] = GetValueFromStr(valStr);

                    }
                    else
                    {
                        return -107;
                    }
                    iFNr++;
                }

            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message, Ex);
            }
            return 0;
        }

        /// <summary>
        /// Sends a frame and collects the reply over the transport chosen in the constructor.
        /// Returns 0 on a complete reply or ACK, or a negative error code.
        /// </summary>
        public int AliDir(byte[] MsgOut, ref byte[] MsgIn, int nMaxBytesIn, ref int nBytesIn)
        {
            try
            {
                if (m_bSerialComm)
                {
                    return ReadSerial(MsgOut, ref MsgIn, nMaxBytesIn, ref nBytesIn);
                }
                else
                {
                    return ReadEthernet(MsgOut, ref MsgIn, nMaxBytesIn, ref nBytesIn);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Polls the port until a complete reply arrives or the timeout runs out, then returns -7.
        /// Input is flushed first so leftovers from an earlier exchange are not parsed as this
        /// reply.
        /// </summary>
        private int ReadSerial(byte[] MsgOut, ref byte[] MsgIn, int nMaxBytesIn, ref int nBytesIn)
        {
            DateTime expireTime = DateTime.Now;

            m_SerComm.Flush();
            if (m_SerComm.Write(MsgOut, 0, MsgOut.Length))
            {
                int nRead = 0;
                int nOffs = 0;
                expireTime = DateTime.Now.AddMilliseconds(m_SerPara.TimeOut);
                do
                {
                    byte[] recBytes = new byte[nMaxBytesIn];
                    // Sleep(0) yields the time slice so the poll does not fully block other
                    // threads.
                    System.Threading.Thread.Sleep(0);

                    nRead = m_SerComm.Read(ref recBytes, 0, nMaxBytesIn);

                    if (nRead > 0 && recBytes != null && recBytes.Length > 0)
                    {
                        int iRetCode = -7;

                        // -110 when the collected reply would exceed nMaxBytesIn.
                        if ((nOffs + nRead) > nMaxBytesIn)
                        {
                            return -110;
                        }
                        if (CheckInputBytes(ref MsgIn, ref nOffs, recBytes, nRead, ref iRetCode))
                        {
                            return iRetCode;
                        }
                    }
                } while (DateTime.Now < expireTime);
            }
            else
            {
                return -7;
            }
            return -7;
        }

        private int ReadEthernet(byte[] MsgOut, ref byte[] MsgIn, int nMaxBytesIn, ref int nBytesIn)
        {
            DateTime expireTime = DateTime.Now;

            byte[] b = null;
            int recLen = 0;
            // Reads once before sending to drain data left from an earlier exchange, if any is there.
            if (m_EthComm.Available > 0)
                m_EthComm.Receive(ref b, ref recLen);

            int rc = m_EthComm.Send(MsgOut);
            if (rc == 0)
            {
                int recRc;
                int nOffs = 0;
                expireTime = DateTime.Now.AddMilliseconds(m_SerPara.TimeOut);
                do
                {
                    byte[] recBytes = null;
                    System.Threading.Thread.Sleep(0);
                    recLen = 0;
                    recRc = m_EthComm.Receive(ref recBytes, ref recLen);

                    if (recRc == 0/*success*/ && recLen > 0 && recBytes != null && recBytes.Length > 0)
                    {
                        int iRetCode = -7;

                        if ((nOffs + recBytes.Length) > nMaxBytesIn)
                        {
                            return -110;
                        }
                        if (CheckInputBytes(ref MsgIn, ref nOffs, recBytes, recLen, ref iRetCode))
                        {
                            return iRetCode;
                        }

                    }
                } while (DateTime.Now < expireTime);
            }
            else
            {
                return -7;
            }
            return -7;
        }


        /// <summary>
        /// Appends new bytes to MsgIn and scans the whole buffer again. Returns true once the reply
        /// is finished: ACK gives 0, NAK -105, a frame whose check byte matches gives 0 with MsgIn
        /// trimmed to the payload, a mismatch -102, a frame not starting with STX -110.
        /// </summary>
        private bool CheckInputBytes(ref byte[] MsgIn, ref int offset, byte[] recBytes, int nRecBytes, ref int RetCode)
        {
            if (nRecBytes > 0)
            {
                bool isEt = false;
                byte bt = 0;

                for (int i = 0; i < nRecBytes && offset < MsgIn.Length; i++)
                {
                    MsgIn[offset++] = recBytes[i];
                }

                for (int i = 0; i < offset && i < MsgIn.Length; i++)
                {
                    bt = MsgIn[i];

                    //last etx to check CRC
                    if (isEt)
                    {
                        // Removes the leading STX so the payload starts at index 0; the check byte
                        // is then at offset - 1 and the ETX before it.
                        if (MsgIn[0] == STX)
                        {
                            for (int j = 1; j < offset; j++)
                            {
                                MsgIn[j - 1] = MsgIn[j];
                            }
                            offset--;
                        }
                        else
                        {
                            RetCode = -110;
                            return true;
                        }

                        if (bt == GetBCC(MsgIn, 0, offset - 1, 0))
                        {
                            // Drops ETX and check byte, so MsgIn becomes a new array holding only
                            // the text between STX and ETX.
                            offset = offset - 2;

                            byte[] real = new byte[offset];
                            for (int j = 0; j < offset; j++)
                            {
                                real[j] = MsgIn[j];
                            }
                            MsgIn = real;
                            RetCode = 0;
                            return true;
                        }
                        else
                        {
                            RetCode = -102; //CRC Err
                            return true;
                        }
                    }
                    else if (bt == ACK)
                    {
                        RetCode = 0;
                        return true;
                    }
                    else if (bt == NAK)
                    {
                        RetCode = -105;
                        return true;
                    }
                    else if (bt == ETX)
                    {
                        isEt = true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Writes the value as ASCII digits, at least two wide when bMin2Digits is set: 5 becomes
        /// "05". Returns the index after the last byte written. The 256-byte frame has no bounds
        /// check here.
        /// </summary>
        private int GetBytesFromIntValue(ref byte[] bBytes, int offset, int iVal, bool bMin2Digits)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            int indx = offset;
            string valStr;
            if (bMin2Digits == false)
            {
                valStr = iVal.ToString("0");
            }
            else
            {
                valStr = iVal.ToString("00");
            }
            valStr = valStr.Replace(',', '.');


            byte[] bytes = encoding.GetBytes(valStr);
            foreach (byte bt in bytes)
            {
                bBytes[indx++] = bt;
            }

            return indx;
        }

        private int GetFbCode(ref byte[] bBytes, int offset, int iVal)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            int indx = offset;
            string valStr;


            valStr = GetFbStr(iVal);

            byte[] bytes = encoding.GetBytes(valStr);
            foreach (byte bt in bytes)
            {
                bBytes[indx++] = bt;
            }

            return indx;
        }

        /// <summary>
        /// 0xB1 to 0xB3 map to the text "B1" to "B3"; any other value is written in decimal, at
        /// least two digits.
        /// </summary>
        private string GetFbStr(int iVal)
        {
            string retStr;
            if (iVal == 0xB1)
            {
                retStr = "B1";
            }
            else if (iVal == 0xB2)
            {
                retStr = "B2";
            }
            else if (iVal == 0xB3)
            {
                retStr = "B3";
            }
            else
            {
                retStr = iVal.ToString("00");
            }
            return retStr;
        }


        private int GetBytesFromFloatValue(ref byte[] bBytes, int offset, float fVal)
        {
            int indx = offset;
            ASCIIEncoding encoding = new ASCIIEncoding();
            // Up to four decimals with the decimal separator forced to '.', whatever the current
            // culture: 12.5 gives "12.5".
            string valStr = fVal.ToString("0.####");
            valStr = valStr.Replace(',', '.');
            byte[] bytes = encoding.GetBytes(valStr);
            foreach (byte bt in bytes)
            {
                bBytes[indx++] = bt;
            }

            return indx;
        }

        private string GetStringFromBytes(object bytes)
        {
            byte[] chars = new byte[1];
            char[] unicodeChars = null;
            string res = null;

            if (bytes != null && bytes.GetType() == typeof(byte[])
                    && bytes.GetType().IsArray)
            {
                Decoder decoder = Encoding.ASCII.GetDecoder();
                chars = (byte[])bytes;
                // One extra char slot is left as '\0'; GetValueFromStr strips such zeros.
                unicodeChars = new char[chars.Length + 1];
                decoder.GetChars(chars, 0, chars.Length, unicodeChars, 0);
                foreach (char ucd in unicodeChars)
                {
                    res += ucd;
                }
            }

            return res;
        }


        /// <summary>
        /// XOR of anz bytes starting at offset, skipping any STX byte.
        /// </summary>
        private byte GetBCC(byte[] buffer, int offset, int anz, byte bStartWert)
        {
            byte bt;
            byte bRBcc = bStartWert;
            for (int i = 0; i < anz; i++)
            {
                bt = buffer[offset + i];
                if (bt != STX)
                {
                    bRBcc = (byte)(bRBcc ^ bt);
                }
            }

            return bRBcc;
        }

        private float GetValueFromStr(string valStr)
        {
            if (valStr.IndexOf("\0") != -1)
            {
                valStr = valStr.Replace("\0", "");
            }
            // A single character at or above 0x40 is read as a value from its low six bits: 'A'
            // (0x41) gives 1.
            if (valStr.Length == 1)
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] value = encoding.GetBytes(valStr);

                if (value.Length > 0 && value[0] >= 0x40)
                {
                    return (value[0] & 0x3F);
                }
            }

            // Formats 1.1 to find the current culture's decimal separator, then puts it in place
            // of both '.' and ',' so TryParse accepts either.
            float f = 1.1f;
            string decSep = f.ToString("0.0");
            decSep = decSep.Substring(1, 1);
            string valString = valStr.Replace(".", decSep);
            valString = valString.Replace(",", decSep);

            if (float.TryParse(valString, out f))
            {
                return f;
            }

            // -31000 marks text that could not be parsed, the same value Block_0_Read uses for
            // unset entries.
            return -31000;
        }
    }
}
