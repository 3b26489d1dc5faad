using System;

namespace VeltaRen
{
    /// <summary>
    /// Modbus TCP client over one EthernetComm socket. Each request gets the next transaction id,
    /// counting up to 0xFFFF and then going back to 0.
    /// </summary>
    class ModbusOnTCPIP
    {
        private EthernetComm m_Ethn;
        private UInt16 usTransID;

        public ModbusOnTCPIP()
        {
            m_Ethn = new EthernetComm();
        }


        /// <summary>
        /// Returns whatever CreateSocket returns; -7 only when no socket object exists.
        /// </summary>
        public int Open(string ipString, int iPort, int nTimeout)
        {
            if (m_Ethn == null)
            {
                return -7;
            }
            else
            {
                return m_Ethn.CreateSocket(ipString, iPort, nTimeout);
            }
        }

        public short Close()
        {
            if (m_Ethn == null)
            {
                return -7;
            }
            else
            {
                m_Ethn.CloseSocket();
                return 0;
            }
        }


        /// <summary>
        /// Sends a read request and receives the reply into retBuffer without checking it, minus the
        /// 6-byte MBAP header, so it has the RTU layout (unit, function, byte count, data). 0
        /// means some bytes arrived; a receive error code passes through; -7 means no bytes came.
        /// </summary>
        public int Read(short nAddr, short nFunc, UInt16 usMemAddr, Int16 noWords, ref byte[] retBuffer)
        {
            int rc = -7;
            if (m_Ethn == null)
            {
                return -7;
            }
            byte[] sendBuffer = new byte[12];
            // The id wraps from 0xFFFF to 0 instead of overflowing, so 0 also occurs as an id.
            if (usTransID < 0xFFFF)
            {
                        usTransID++;
            }
            else
            {
                usTransID = 0;
            }

            // nAddr and nFunc are cut to their low byte by the casts.
            BuildTcpIpCommandStr((byte)nAddr, usTransID, (byte)nFunc, usMemAddr, noWords, ref sendBuffer);
            rc = m_Ethn.Send(sendBuffer);
            if (rc == 0)
            {
                int nRead = 0;
                rc = m_Ethn.Receive(ref retBuffer, ref nRead);
                if (rc == 0 && nRead > 0)
                {
                    Array.Copy(retBuffer, 6, retBuffer, 0, nRead - 6);
                    return 0;
                }
                else if (rc != 0)
                {
                    return rc;
                }
                else
                {
                    return -7;
                }
            }
            return rc;
        }


        /// <summary>
        /// Sends a write request and waits for any reply; the reply body goes to a local buffer and
        /// is discarded, so only the return code reports the outcome.
        /// </summary>
        public int Write(short nAddr, short nFunc, UInt16 usMemAddr, Int16 noWords, byte[] sendBuffer)
        {
            int rc = -7;
            if (m_Ethn == null)
            {
                return -7;
            }
            byte[] buffer = new byte[12];
            if (usTransID < 0xFFFF)
            {
                usTransID++;
            }
            else
            {
                usTransID = 0;
            }

            BuildTcpIpWriteCommandStr((byte)nAddr, usTransID, (byte)nFunc, usMemAddr, noWords, ref buffer, sendBuffer);
            rc = m_Ethn.Send(buffer);
            if (rc == 0)
            {
                // Fixed 1024-byte receive buffer for the write acknowledgement.
                byte[] recBuffer = new Byte[0x400];
                int nRead = 0;
                rc = m_Ethn.Receive(ref recBuffer, ref nRead);
                if (rc == 0 && nRead > 0)
                {
                    return 0;
                }
                else if (rc != 0)
                {
                    return rc;
                }
                else
                {
                    return -7;
                }
            }
            return rc;
        }


        /// <summary>
        /// Builds the 12-byte request header: transaction id, protocol id 0, length, unit address,
        /// function, start address and count, with every 16-bit field high byte first.
        /// </summary>
        private short BuildTcpIpCommandStr(byte adr, UInt16 usNewTransId, byte func, UInt16 memAddr, Int16 anzWords, ref byte[] buffer)
        {
            short i = 0;
            byte[] fieldBytes = new byte[4];

            // The ref parameter is replaced by a new array, so the caller's buffer object is not
            // reused.
            buffer = new byte[12];
            fieldBytes = BitConverter.GetBytes(usNewTransId);

            buffer[0] = fieldBytes[1];
            buffer[1] = fieldBytes[0];

            buffer[2] = 0;
            buffer[3] = 0;

            buffer[6] = adr;
            i++;
            buffer[7] = func;
            i++;
            fieldBytes = BitConverter.GetBytes(memAddr);
            buffer[8] = fieldBytes[1];
            i++;
            buffer[9] = fieldBytes[0];
            i++;
            // Sent value is noWords; for noWords = 5 it writes 0x00 0x05.
            fieldBytes = BitConverter.GetBytes(anzWords);

            buffer[10] = fieldBytes[1];
            i++;
            buffer[11] = fieldBytes[0];
            i++;
            // i counts the six bytes after the length field (unit, function, two address bytes,
            // two count bytes), so the length field is always 6.
            fieldBytes = BitConverter.GetBytes(i);
            buffer[4] = fieldBytes[1];
            buffer[5] = fieldBytes[0];
            return 12;
        }


        /// <summary>
        /// Builds a write frame: same header, for more than one word the count and byte count, then
        /// the first anzWords*2 bytes of sendBuffer. Returns the frame length.
        /// </summary>
        private short BuildTcpIpWriteCommandStr(byte adr, UInt16 usNewTransId, byte func, UInt16 memAdr, Int16 anzWords, ref byte[] buffer, byte[] sendBuffer)
        {
            short i;
            short offs = 0;
            byte anzBytes;
            byte[] fieldBytes = new byte[4];

            buffer = new byte[(anzWords > 1 ? 13 : 10) + anzWords * 2];
            fieldBytes = BitConverter.GetBytes(usNewTransId);
            buffer[0] = fieldBytes[1];
            buffer[1] = fieldBytes[0];
            buffer[2] = 0;
            buffer[3] = 0;

            buffer[6] = adr;
            offs++;
            buffer[7] = func;
            offs++;
            fieldBytes = BitConverter.GetBytes(memAdr);
            buffer[8] = fieldBytes[1];
            offs++;
            buffer[9] = fieldBytes[0];
            offs++;
            // Byte count is cut to 8 bits, so it wraps for anzWords of 128 or more.
            anzBytes = (byte)(anzWords * 2);
            if (anzWords > 1)
            {
                fieldBytes = BitConverter.GetBytes(anzWords);
                buffer[10] = fieldBytes[1];
                buffer[11] = fieldBytes[0];
                buffer[12] = anzBytes;
                offs += 3;
            }
            short dataStart = (short)(offs + 6);
            for (i = 0; i < anzBytes; i++)
            {
                buffer[i + dataStart] = sendBuffer[i];
                offs++;
            }
            // offs counts the unit, function, address and count bytes plus the data bytes; for 2
            // words it is 7 + 4 = 11.
            fieldBytes = BitConverter.GetBytes(offs);
            buffer[4] = fieldBytes[1];
            buffer[5] = fieldBytes[0];
            return (short)(offs + 6);
        }


        /// <summary>
        /// Walks a reply byte by byte by its position: bytes 1-2 transaction id, 3-4 protocol id,
        /// 5-6 length, 7 unit id, 8 function, 9-10 count, then data. Returns 0 when a value is
        /// decoded, -1 for an empty input, -2 otherwise.
        /// </summary>
        private short CheckReceivedData(byte[] byteRecv, int noBytes)
        {
            byte bt;
            short offs = 0;
            UInt16 usTransId = 0;
            UInt16 usProtocolID = 0;
            UInt16 usLength = 0;
            UInt16 usWert = 0;
            byte[] retword = new byte[4];
            short retws = 0;
            byte usFunctionCode = 0;
            UInt16 usCountBytesReceive = 0;

            byte[] float_ba = new byte[4];
            short retType = 0;

            if (noBytes <= 0 || byteRecv.Length >= 0)
            {
                return -1;
            }
            offs = 0;
            for (int i = 0; i < noBytes; i++)
            {
                bt = byteRecv[i];
                offs++;
                if (offs == 1)
                {
                    // 16-bit fields arrive high byte first: bytes 0x12, 0x34 give 0x1234.
                    usTransId = (UInt16)(bt << 8);
                }
                else if (offs == 2)
                {
                    usTransId += bt;
                }
                else if (offs == 3)
                {
                    usProtocolID = (UInt16)(bt << 8);
                }
                else if (offs == 4)
                {
                    usProtocolID += bt;
                    // A protocol id other than 0 stops parsing and the method returns -2.
                    if (usProtocolID != 0)
                    {
                        break;
                    }
                }
                else if (offs == 5)
                {
                    usLength = (UInt16)(bt << 8);
                }
                else if (offs == 6)
                {
                    usLength += bt;
                }
                else if (offs == 7)
                {
                    // Length counts down once for each byte after the length field.
                    usLength--;/* uid */
                }
                else if (offs == 8)
                {
                    usLength--;
                    usFunctionCode = bt;

                }
                else if (offs == 9)
                {
                    usLength--;
                    usCountBytesReceive = (UInt16)(bt << 8);
                }
                else if (offs == 10)
                {
                    usLength--;
                    usCountBytesReceive += bt;
                }
                else if (offs == 11)
                {
                    usLength--;
                    // For functions 3, 4 and 6 bytes 11 and 12 form one 16-bit register value; for
                    // 16 they form a plain value.
                    if (usFunctionCode == 3 || usFunctionCode == 4 || usFunctionCode == 6)
                    {
                        retword[1] = bt;
                    }
                    else if (usFunctionCode == 16)
                    {
                        usWert = (UInt16)(bt << 8);
                    }
                }
                else if (offs == 12)
                {
                    usLength--;
                    if (usFunctionCode == 3 || usFunctionCode == 4 || usFunctionCode == 6)
                    {
                        retword[0] = bt;
                        // Copies the reply transaction id into the shared counter, so the next
                        // request numbers from the reply id.
                        usTransID = usTransId;

                        retws = BitConverter.ToInt16(retword, 0);
                        if (retType != 1 && retType != 2 && retType < 0)
                        {
                            return 0;
                        }
                    }
                    else if (usFunctionCode == 16)
                    {
                        usWert += bt;
                    }
                }
                else if (offs == 14)
                {
                    usLength--;
                    float_ba[0] = bt;
                }
                else if (offs == 15)
                {
                    usLength--;
                    float_ba[1] = bt;
                }
                else if (offs == 16)
                {
                    usLength--;
                    float_ba[2] = bt;
                }
                else if (offs == 17)
                {
                    usLength--;
                    float_ba[3] = bt;
                    usTransID = usTransId;
                    // Bytes 14 to 17 are taken in arrival order as a little-endian float; byte 13
                    // is skipped.
                    float fVal = BitConverter.ToSingle(float_ba, 0);

                    if (retType != 1 && retType != 2 && retType < 0)
                    {
                        return 0;
                    }
                }
            }
            return -2;
        }
    }
}
