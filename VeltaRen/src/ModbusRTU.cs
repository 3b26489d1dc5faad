using System;
using System.Text;

namespace VeltaRen
{
    /// <summary>
    /// General Modbus/ RTU protocol class to access various devices.
    /// </summary>
    class ModbusRTU
    {
        /// <summary>
        /// Class to communicate with Com port.
        /// </summary>
        private SerialComm m_SerComm;
        private SERIALCOMMPARA m_SerPara;

        #region Constructors and destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ModbusRTU()
        {
            m_SerComm = new SerialComm();
        }

        #endregion Constructors and destructors

        #region API members

        /// <summary>
        /// This method opens the Com port with delivered parameter.
        /// </summary>
        /// <param name="commPara">Needed Com port parameters.</param>
        /// <returns>Reference to Com port.</returns>
        public short Open(SERIALCOMMPARA commPara)
        {
            // A null serial object makes every public method return WRONGSYSTEMCALL without
            // touching the port.
            if (m_SerComm == null)
                return (short)ERROR_VALUES.WRONGSYSTEMCALL;

            // The parameters are kept because Read uses their Retries and TimeOut on every call.
            m_SerPara = commPara;

            return m_SerComm.Open(commPara);
        }

        /// <summary>
        /// This method closes the open Com port.
        /// </summary>
        /// <returns>Error code.</returns>
        public short Close()
        {
            if (m_SerComm == null)
                return (short)ERROR_VALUES.WRONGSYSTEMCALL;

            m_SerComm.Close();
            return (short)ERROR_VALUES.OK;
        }

        /// <summary>
        /// This method reads from a modbus device.
        /// </summary>
        /// <param name="nAddr">Modbus device address.</param>
        /// <param name="nFunc">Modbus function number.</param>
        /// <param name="usMemAddr">Modbus memory address.</param>
        /// <param name="noWords">Number of words to read.</param>
        /// <param name="retBuffer">Returned read bytes.</param>
        /// <returns>Error code</returns>
        public short Read(short nAddr,
                          short nFunc,
                          ushort usMemAddr,
                          short noWords,
                          ref byte[] retBuffer)
        {
            bool retWrite = false;
            int iRead = 0;
            int noBytes = 0;
            short nResult = (short)ERROR_VALUES.WRONGSYSTEMCALL;
            int noCalls = 0;

            if (m_SerComm == null)
                return (short)ERROR_VALUES.WRONGSYSTEMCALL;
   
            // Each pass sends the request once; a bad reply or a timeout leaves the inner loop by
            // break, and the command is sent again until Retries passes have been used.
            while (true)
            {
                iRead = 0;
                byte[] sendBuffer = new byte[12];
                // BuildRtuCommandStr replaces sendBuffer with its own 8-byte frame, so only the
                // returned count is used here.
                int noSendBytes = BuildRtuCommandStr((byte)nAddr, (byte)nFunc, usMemAddr, noWords, ref sendBuffer);

                // Flushing before the write drops stale bytes from an earlier exchange so they are
                // not parsed as the start of this reply.
                m_SerComm.Flush();
                retWrite = m_SerComm.Write(sendBuffer, 0, noSendBytes);
                if (retWrite == true)
                {
                    // The timeout is measured from the end of the write and only runs while no
                    // byte arrives.
                    DateTime timeStart = DateTime.Now;
                    while (nResult != (short)ERROR_VALUES.OK)
                    {
                        // One byte is read per call, so the reply is checked again after every
                        // byte and the loop stops as soon as the frame is complete.
                        noBytes = m_SerComm.Read(ref retBuffer, iRead, 1);
                        if (noBytes > 0)
                        {
                            // Received a byte
                            iRead += noBytes;
                            // Check if it is modbus-device message
                            nResult = (short)CheckReceivedData(retBuffer, iRead, (byte)nAddr, (byte)nFunc);
                            if (nResult == (short)ERROR_VALUES.OK)
                            {
                                // We are done
                                return (short)ERROR_VALUES.OK;
                            }
                            // READNOTFINISHED only means more bytes are needed; any other result
                            // counts as a failed attempt.
                            if (nResult != (short)ERROR_VALUES.READNOTFINISHED)
                            {
                                noCalls++;
                                // With Retries set to 0 or 1 the first failure is returned at
                                // once.
                                if (noCalls < m_SerPara.Retries)
                                    break; // Try again from the beginning
                                return nResult;
                            }
                        }
                        else
                        {
                            DateTime timeNow = DateTime.Now;
                            if (timeNow > timeStart.AddMilliseconds(m_SerPara.TimeOut))
                            {
                                noCalls++;
                                if (noCalls < m_SerPara.Retries)
                                    break; // Try again from the beginning
                                return (short)ERROR_VALUES.WRONGSYSTEMCALL;
                                
                            }
                        }
                    }
                }
                else
                {
                    // Error occurred during sending
                    break;
                }
            }

            if (retWrite)
                return (short)ERROR_VALUES.OK;
            else
                return (short)ERROR_VALUES.WRONGSYSTEMCALL;

        }

        /// <summary>
        /// This method writes to a modbus device.
        /// </summary>
        /// <param name="nAddr">Modbus device address.</param>
        /// <param name="nFunc">Modbus function number.</param>
        /// <param name="usMemAddr">Modbus memory address.</param>
        /// <param name="noWords">Number of words to write.</param>
        /// <param name="sendBuffer">Write bytes to send.</param>
        /// <returns>Error code.</returns>
        public short Write(short nAddr,
                           short nFunc,
                           ushort usMemAddr,
                           short noWords,
                           byte[] sendBuffer)
        {
            bool retWrite = false;
            int noBytes = 0;

            if (m_SerComm == null)
                return (short)ERROR_VALUES.WRONGSYSTEMCALL;

            byte[] sndBuffer = new byte[12];
            noBytes = BuildRtuWriteCommandStr((byte)nAddr, (byte)nFunc, usMemAddr, noWords, ref sndBuffer, sendBuffer);

            retWrite = m_SerComm.Write(sndBuffer, 0, noBytes);
            if (retWrite)
            {
                // Get and ignore response
                byte[] retBuffer = new byte[1024];
                // Only one byte of the reply is read; its content and any later bytes are not
                // checked.
                noBytes = m_SerComm.Read(ref retBuffer,0, 1);
            }
            
            if (retWrite)
                return (short)ERROR_VALUES.OK;
            else
                return (short)ERROR_VALUES.WRONGSYSTEMCALL;

        }

        #endregion API members

        #region Private Methods

        /// <summary>
        /// This method assembles a RTU modbus command.
        /// </summary>
        /// <param name="adr">Modbus device address.</param>
        /// <param name="func">Modbus function number.</param>
        /// <param name="memAddr">Modbus memory address.</param>
        /// <param name="anzWords">Number of words to be read.</param>
        /// <param name="buffer">Command string to be sent to the device.</param>
        /// <returns></returns>
        private short BuildRtuCommandStr(byte adr,
                                         byte func,
                                         ushort memAddr,
                                         short anzWords,
                                         ref byte[] buffer)
        {
            short nCounter = 0;
            byte[] fieldBytes = new byte[4];
            // The caller's buffer is always replaced, so its size does not matter.
            buffer = new byte[8];
            buffer[0] = adr; ++nCounter;
            buffer[1] = func; ++nCounter;
            // BitConverter gives the low byte first on little-endian hosts, so index 1 then 0 puts
            // the high byte first, e.g. 0x1234 becomes 0x12, 0x34.
            fieldBytes = BitConverter.GetBytes(memAddr);
            buffer[2] = fieldBytes[1]; ++nCounter;
            buffer[3] = fieldBytes[0]; ++nCounter;

            // The count field holds the word count, e.g. 4 words go out as 0x00, 0x04.
            fieldBytes = BitConverter.GetBytes(anzWords);
            buffer[4] = fieldBytes[1]; ++nCounter;
            buffer[5] = fieldBytes[0]; ++nCounter;

            // CRC with start value 0xFFFF and polynomial 0xA001, shifted right bit by bit; it
            // covers the first 6 bytes only.
            ushort crc = 0xFFFF;
            for (int k = 0; k < 6; k++)   // Index should not include crc bytes
            {
                crc ^= buffer[k];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x01) == 1)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                        crc >>= 1;
                }
            }

            // The low byte of the CRC value is placed first, at index 6.
            fieldBytes = BitConverter.GetBytes(crc);
            buffer[6] = fieldBytes[0]; ++nCounter;
            buffer[7] = fieldBytes[1]; ++nCounter;
            return nCounter;
        }

        /// <summary>
        /// This method assembles a RTU modbus command to write to the device.
        /// </summary>
        /// <param name="adr">Modbus device address.</param>
        /// <param name="func">Modbus function number.</param>
        /// <param name="memAddr">Modbus memory address.</param>
        /// <param name="anzWords">Number of words to be written.</param>
        /// <param name="buffer">Command string to be sent to the device.</param>
        /// <param name="sendBuffer">Bytes to write.</param>
        /// <returns></returns>
        private short BuildRtuWriteCommandStr(byte adr,
                                              byte func, 
                                              ushort memAddr,
                                              short anzWords,
                                              ref byte[] buffer,
                                              byte[] sendBuffer)
        {
            short nCounter = 0;
            byte[] fieldBytes = new byte[4];
            byte byteCount = 0;

            // The frame holds 9 bytes of header and CRC plus 2 bytes per word.
            buffer = new byte[9 + anzWords * 2];
            buffer[0] = adr; ++nCounter;
            buffer[1] = func; ++nCounter;
            fieldBytes = BitConverter.GetBytes(memAddr);
            buffer[2] = fieldBytes[1]; ++nCounter;
            buffer[3] = fieldBytes[0]; ++nCounter;

            // A single word is sent without count and byte-count fields, so its data follows
            // directly at index 4.
            if (anzWords > 1)
            {
                fieldBytes = BitConverter.GetBytes(anzWords);
                buffer[4] = fieldBytes[1]; ++nCounter;
                buffer[5] = fieldBytes[0]; ++nCounter;

                byteCount = (byte)(anzWords * 2);
                buffer[6] = byteCount; ++nCounter;
            }
            // The data length is always 2 bytes per word, so sendBuffer must hold at least
            // anzWords * 2 bytes.
            byteCount = (byte)(anzWords * 2);
            int dataStart = nCounter;
            for (int i = 0; i < byteCount; i++)
            {
                buffer[i + dataStart] =  sendBuffer[i];
                ++nCounter;
            }

            ushort crc = 0xFFFF;
            // The CRC covers every header and data byte written so far and none of the CRC bytes.
            for (int k = 0; k < nCounter; k++)   // Index should not include crc bytes
            {
                crc ^= buffer[k];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x01) == 1)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                        crc >>= 1;
                }
            }

            // Add checksum bytes
            fieldBytes = BitConverter.GetBytes(crc);
            buffer[nCounter++] = fieldBytes[0];
            buffer[nCounter++] = fieldBytes[1];
            return nCounter;
        }

        /// <summary>
        /// This method checks the received data for a modbus response.
        /// </summary>
        /// <param name="byteRecv">Received bytes.</param>
        /// <param name="noBytes">Number of bytes received so far.</param>
        /// <param name="nAddr">Modbus device address.</param>
        /// <param name="nFunc">Modbus function number.</param>
        /// <returns>Error code.</returns>
        private short CheckReceivedData(byte[] byteRecv, int noBytes, byte nAddr, byte nFunc)
        {
            byte zeichen;
            short zaehler = 0;
            short zaehler1 = 0;
            ushort PruefSumme = 0;
            short i = 0;
            byte by1;
            ushort noAnz = 0;
            short diag = 0;
            short count = 0;
            ushort nchk = 0;

            if ((noBytes <= 0) || (byteRecv.Length < noBytes))
                 return -1;
            
            zaehler = 0;
            for (i = 0; i < noBytes; i++)
             {
                zeichen = byteRecv[i];
                zaehler++;
                zaehler1++;
                
                switch (zaehler)
                {
                    case 1:
                        {
                            // The device address in byte 1 is not compared with nAddr.
                            PruefSumme--;
                            break;
                        }
                    case 2:
                        {
                            PruefSumme--;
                            by1 = zeichen;
                            // A function byte other than the one requested is treated as an error
                            // reply with one payload byte before the CRC.
                            if (by1 != nFunc)
                            {
                                zaehler = 3;
                                noAnz = 1;
                                count = 0;
                                // The result becomes -200 minus the first payload byte, e.g. an
                                // error byte of 2 gives -202.
                                diag = -200;
                            }
                            
                            break;
                        }

                    case 3:
                        {
                            // Byte 3 of a reply with the expected function is the byte count, the
                            // number of data bytes before the CRC.
                            noAnz = zeichen;
                            count = 0;
                            break;
                        }
                    default:
                        {
                            count++;
                            if ((diag == -200) && (count == 1))
                                diag -= zeichen;
                            // The received CRC comes low byte first, e.g. 0x34 then 0x12 gives
                            // 0x1234.
                            if (count == (noAnz + 1))
                                nchk = zeichen;
                            else if (count == (noAnz + 2))
                            {
                                nchk += (ushort)(zeichen << 8);
                                // The CRC is recalculated over every byte before the two received
                                // CRC bytes.
                                if (nchk == GetCRC(byteRecv, (short)(zaehler1 - 2)))
                                {
                                    if (diag == 0)
                                        return (short)ERROR_VALUES.OK;
                                    else
                                        return diag;
                                }
                                else
                                    return (short)ERROR_VALUES.CRCCHECKSUMERROR;
                                
                            }
                            break;
                        }
                }
            }
            
            return (short)ERROR_VALUES.READNOTFINISHED;
        }

        /// <summary>
        /// This method calculates the CRC checksum of a command string.
        /// </summary>
        /// <param name="buffer">Bytes used for the command.</param>
        /// <param name="anz">Number of bytes in the buffer.</param>
        /// <returns>Calculated checksum.</returns>
        private ushort GetCRC(byte[] buffer, short anz)
        {
            ushort crc = 0xFFFF;
            byte by;
            short j;
            for (short i = 0; i < anz; i++)
            {
                by = buffer[i];
                crc ^= by;
                for (j = 0; j < 8; j++)
                {
                    if ((crc & 0x01) == 1)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                        crc >>= 1;
                }
            }
            return crc;
        }

        #endregion Private Methods

    }
}
