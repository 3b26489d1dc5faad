/*
 * Wraps a Modbus link that runs either over a serial line through ModbusRTU or over TCP through
 * ModbusOnTCPIP behind one interface. Setup calls store the serial and TCP parameters. OpenComport
 * then opens one transport and records which one in m_Hline, and ReadData and WriteData send
 * requests through it until CloseComport. Values pass through CopyToValues and CopyValuesToBytes,
 * which turn register bytes into Singles and back according to a format code and a decimal-place
 * count. Errors come back as numeric codes, 0 meaning success and 65538 meaning no line is open.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;


namespace VeltaRen
{
    [ComVisible(false)]
    public class Modbus
    {
        /// <summary>
        /// -1 while no line is open; otherwise 0 for the serial transport or 1 for TCP, as set by
        /// OpenComport.
        /// </summary>
        public Int16 m_Hline;
        private Int16 m_Mode;
        private ModbusRTU m_RTU;
        private ModbusOnTCPIP m_ETH;
        private string m_szIpAddress = "000.000.000.000";
        /// <summary>
        /// Default TCP port, replaced by SetTcpIpParameter.
        /// </summary>
        private UInt16 m_usTcpPort = 502;
        /// <summary>
        /// Serial settings passed to ModbusRTU.Open; its TimeOut is also passed to the TCP open.
        /// </summary>
        private SERIALCOMMPARA m_CommPara = new SERIALCOMMPARA();

        //________________________________________________________________________
        // Portcon: Konstruktor

        #region Constructors
        public Modbus()
        {
            // The constructor only sets defaults; nothing is opened until OpenComport.
            m_Hline = -1;

            m_CommPara.portName = "COM1";
            m_CommPara.baudRate = 38400;
            m_CommPara.dataBits = 8;
            m_CommPara.parity = Parity.Even;
            m_CommPara.stopBits = StopBits.One;
            m_CommPara.Retries = 2;
            m_CommPara.TimeOut = 200;

            m_szIpAddress = "000.000.000.000";
            m_usTcpPort = 502;

            m_Mode = 0;

            // Both transports are created up front, and OpenComport picks which one to open.
            m_RTU = new ModbusRTU();
            m_ETH = new ModbusOnTCPIP();
        }
        #endregion

        //________________________________________________________________________
        // SetComParameter: Setzt Parameter für Com-Schnittstelle. Der eigentliche Aufruf muss mit SetComParameter({...}) erfolgen

        #region SetComParameter
        public void SetComParameter(
                                    Int16   LineId,		// Schnittstellennummer PC
								    Int32   Baud,       // Baud    ( 1200 bis 115200 Baud )
								    Int16   NoBits,		// Nr Data ( 7 oder 8 Datenbits )
								    Int16   Parity,	   	// Parity  ( 0 -None 1 -Odd 2 -Even 3-Mark sonst -Space ) 
								    Int16   Stopbits,	// StopBits( 0 -1 Stoppbit 1 -1.5 Stoppbits sonst -2 Stoppbits )
								    Int16   Retries,	// Wiederholungen der Verb. bei gestörten Übertragungen	
								    Int16   TimeOut,	// TimeOut in ms intern wird ein Minimum von 50ms +1000/Baud verwendet ( 50ms sind der OS interne Buffer überlauf Detektor )
                                    Int16   Mode)		// Modus (Halb Duplex =0, Voll Duplex =1)
        {
            // Changing parameters marks the line closed, so reads and writes return 65538 until
            // OpenComport runs again.
            m_Hline = -1;
            // LineId counts from 0, so LineId 0 names COM1 and 4 names COM5.
            m_CommPara.portName = "COM" + (LineId + 1).ToString();
            m_CommPara.baudRate = Baud;
            m_CommPara.dataBits = NoBits;
            // Code 4 and any code outside 0 to 3 both select Space parity.
            switch (Parity)
            {
                case 0:
                    {
                        m_CommPara.parity = System.IO.Ports.Parity.None;
                        break;
                    }
                case 1:
                    {
                        m_CommPara.parity = System.IO.Ports.Parity.Odd;
                        break;
                    }
                case 2:
                    {
                        m_CommPara.parity = System.IO.Ports.Parity.Even;
                        break;
                    }
                case 3:
                    {
                        m_CommPara.parity = System.IO.Ports.Parity.Mark;
                        break;
                    }
                case 4:
                    {
                        m_CommPara.parity = System.IO.Ports.Parity.Space;
                        break;
                    }
                default:
                    {
                        m_CommPara.parity = System.IO.Ports.Parity.Space;
                        break;
                    }
            }
            // 0 means one stop bit, 1 one and a half, and any other code two.
            switch (Stopbits)
            {
                case 0:
                    {
                        m_CommPara.stopBits = StopBits.One;
                        break;
                    }
                case 1:
                    {
                        m_CommPara.stopBits = StopBits.OnePointFive;
                        break;
                    }
                default:
                    {
                        m_CommPara.stopBits = StopBits.Two;
                        break;
                    }
            }
            // Retries and TimeOut are only stored here; the next open hands them to the transport.
            m_CommPara.Retries = Retries;
            m_CommPara.TimeOut = TimeOut;
            m_Mode = Mode;
        }

        /// <summary>
        /// The address and port are only stored here; they are used by the next OpenComport with
        /// sPortType 1. Leading zeros of each octet are dropped ("192.168.001.010").
        /// </summary>
        public void SetTcpIpParameter(
                                        string szIpAddress, 
                                        UInt16 usTcpPort)
        {
            // Each octet loses its leading zeros, and PadLeft puts one back if nothing is left, so
            // "000" becomes "0".
            m_szIpAddress = string.Join(".", Array.ConvertAll(szIpAddress.Split('.'), s => s.TrimStart('0').PadLeft(1, '0')));
            m_usTcpPort = usTcpPort;
        }
        #endregion

        //________________________________________________________________________
        // PortOpen: Öffnet den Port mit den Parametern, die bei SetParameter angegeben wurden.

        #region PortOpen
        public Int64 OpenComport(short sPortType)
        {
            Int64 retCode = 0;
            Int16 hLine = -1;

            // sPortType 0 opens the serial transport and 1 opens TCP. Any other value returns
            // 65536 and leaves the line closed. The line handle is the port type, which picks the
            // transport of the later calls.
            if (sPortType == 0)
            {
                // Open gets the stored serial settings and returns 0 on success.
                retCode = m_RTU.Open(m_CommPara);
                hLine = 0;
            }
            else
            if (sPortType == 1)
            {
                // The TCP open uses the address and port from SetTcpIpParameter together with the
                // serial TimeOut value.
                retCode = m_ETH.Open(m_szIpAddress, m_usTcpPort, m_CommPara.TimeOut);
                hLine = 1;
            }
            else
            {
                retCode = 65536;
            }

            // Any nonzero code leaves the line closed, even when a handle was chosen.
            if (retCode != 0)
                m_Hline = -1;
            else
                if (hLine < 0)
                {
                    m_Hline = -1;
                    retCode = -17;
                }
                else
                {
                    m_Hline = hLine;
                }
            return (retCode);
        }
        #endregion

        //________________________________________________________________________
        // GetVersion: Rückgabe der Version der Bibliothek
        #region GetVersion
        public string GetVersion()
        {
            // The assembly display name is followed directly by "Version: " and the version
            // string.
            string szVersion = Assembly.GetExecutingAssembly().GetName() + "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return (szVersion);
        }
        #endregion

        //________________________________________________________________________
        // PortClose: Schließt den Port.
        #region PortClose
        public Int64 CloseComport()
        {
            Int64 retCode = 0;
            // Without an open line nothing is closed and 65538 is returned.
            if (m_Hline < 0)
                return (65538);

            // Both transports are closed whichever one was open. The RTU code is overwritten, so
            // only the TCP close decides the result.
            retCode = m_RTU.Close();
            retCode = m_ETH.Close();
            m_Hline = -1;
            return (retCode);
        }
        #endregion

        //________________________________________________________________________
        // ReadData: Liest Daten vom Master/Slave

        #region ReadData
        public Int64 ReadData(
                                READWRITE r,					// READ-WRITE Datenstruktur Daten, welche geschrieben/gelesen werden sollen
				                ref Single[] retValues, 	// Struktur für zurückgegebene Daten
				                Int16 noValues,					// Anzahl der auslesenden Werte - sollte von Anwendung bestimmt werden
				                Boolean bNoBitMask)				// flag zum Nutzen einer Bitmask
        {
            Int64 retCode = 0;
            // A request for zero or fewer words fails with 65537 before the line is checked.
            if (r.noWords <= 0)
                return (65537);

            if (m_Hline < 0)
                return (65538);

            Byte[] retBuffer;
            // Allows two bytes per register plus 100 for the frame around them; with noWords above
            // 16333 the Int16 cast wraps.
            Int16 retByteLength = (Int16)(r.noWords * 2 + 100);
            retBuffer = new Byte[retByteLength];

            // m_Hline 0 routes to the serial transport and 1 to TCP.
            if (m_Hline == 0)
                retCode = m_RTU.Read(r.addr, r.rFunc, r.memAddr, r.noWords, ref retBuffer);
            else
                retCode = m_ETH.Read(r.addr, r.rFunc, r.memAddr, r.noWords, ref retBuffer);
            if (retCode == 0)
            {
                // 3.Byte enthält die Bytezahl
                Int16 retBytes = retBuffer[2];
                // Values start at byte 3, after the three header bytes. At most noValues of them
                // are decoded, and retValues must hold that many.
                CopyToValues(r.iFormat, r.NoDec, retBuffer, ref retValues, retBytes, noValues);
                // Bit 1 is the lowest bit, so Bit 3 on the value 6 masks with 4, keeps 4 and
                // returns 1.
                if (r.Bit > 0 && !bNoBitMask)
                {
                    Int16 retValue = (Int16)retValues[0];
                    Int16 mask = (Int16)(1 << (r.Bit - 1));
                    retValue = (Int16)(retValue & mask);
                    if (retValue != 0)
                    {
                        retValues[0] = 1;
                    }
                    else
                    {
                        retValues[0] = 0;
                    }
                }
            }
            return (retCode);
        }
        #endregion
        //________________________________________________________________________
        // WriteData: Schreibt Daten auf Master/Slave

        #region WriteData
        public Int64 WriteData(
                                READWRITE w,	// READ-WRITE Datenstruktur Daten, welche geschrieben/gelesen werden sollen
				                Single fValue)	// Struktur für zu schreibenden Werte 
        {
            Int64 retCode = 0;
            // One value is encoded into the start of a 100-byte buffer, and the transport then
            // sends w.noWords words taken from it.
            Byte[] retBuffer = new Byte[100];
            Int16 noValues = 1;
            Single[] fValues = new Single[2];

            if (m_Hline < 0)
                return (65538);

            // With a bit number, the whole register is read first without the bit mask, so only
            // that bit changes.
            if (w.Bit > 0)
            {
                Single[] fValue2 = new Single[1];
                retCode = ReadData(w, ref fValue2, 1, true);
                // A failed read returns its code and nothing is written.
                if (retCode != 0)
                    return (retCode);
                UInt16 sValue = (UInt16)fValue2[0];
                // Example: Bit 3, register 0x00F0, fValue 1. The mask becomes 0x0004 and the
                // inverted mask 0xFFFB, so the result is 0x00F4. Any fValue of 0 or less clears
                // the bit. A one-register word goes out signed, as ReadData gives it, so 0x8004
                // is -32764; the float formats 2 and 3 keep it unsigned.
                UInt16 mask = (UInt16)(1 << (w.Bit - 1));
                mask = (UInt16)(65535 - mask);
                sValue = (UInt16)(sValue & mask);
                mask = fValue > 0 ? (UInt16)1 : (UInt16)0;
                mask = (UInt16)(mask << (w.Bit - 1));
                fValue = w.iFormat == 2 || w.iFormat == 3 ? (sValue | mask) : (Int16)(sValue | mask);
            }
            fValues[0] = fValue;
            // Encodes fValue into the start of retBuffer according to w.iFormat and w.NoDec.
            CopyValuesToBytes(w.iFormat, w.NoDec, ref retBuffer, 100, fValues, noValues);

            if (m_Hline == 0)
                retCode = m_RTU.Write(w.addr, w.wFunc, w.memAddr, w.noWords, retBuffer);
            else
                retCode = m_ETH.Write(w.addr, w.wFunc, w.memAddr, w.noWords, retBuffer);
            return (retCode);
        }
        #endregion
        //________________________________________________________________________
        // CopyToValues: Kopiert empfangene Bytes ggf. nach Float Wandlung in kundenspezifischer struktur.

        #region CopyToValues
        private void CopyToValues(Int16 iFormat,	// Format der Binärinformation 1=long 2=float 
                                    Byte noDec,		// Anzahl Nachpunktstellen Float -> int
                                    Byte[] retBuffer,		// Ausgelesenen Daten
                                    ref Single[] fValues,	// Zurückgegebenen Werte, die gelesen wurden
                                    Int16 noBytes,			// Anzahl der zurückgegebenen Bytes
                                    Int16 maxAnzWerte)		// Anzahl der Werte (max Bufferlänge)
        {
            Byte[] cByte = new Byte[4];
            Int16 shortByte;
            Int16 count;
            // Format 0 takes one byte per value, format 1 two and every other format four, so
            // count is the number of whole values the reply holds; it is then capped at
            // maxAnzWerte.
            if (iFormat == 0)
            {
                count = noBytes;
            }
            else
                if (iFormat == 1)
                {
                    count = (Int16)(noBytes / 2);
                }
                else
                {
                    count = (Int16)(noBytes / 4);
                }
            if (count > maxAnzWerte)
                count = maxAnzWerte;
            Int16 retPointer = 0;
            // Index 3 skips the reply header, whose byte 2 held the byte count.
            Int16 retPos = 3;
            while (retPointer < count)
            {
                switch (iFormat)
                {
                    // Format 0 turns each byte into a value from 0 to 255.
                    case 0:
                        {
                            cByte[0] = retBuffer[retPos++];
                            fValues[retPointer] = cByte[0];
                            break;
                        }
                    // Any format without its own case, 1 included, is a signed big-endian 16-bit
                    // word: 0x01 0x2C is 300, which becomes 30.0 with noDec 1.
                    default:
                        {
                            cByte[1] = retBuffer[retPos++];
                            cByte[0] = retBuffer[retPos++];
                            shortByte = BitConverter.ToInt16(cByte, 0);
                            fValues[retPointer] = shortByte;
                            if (noDec > 0)
                            {
                                Single div = (float)Math.Pow(10, noDec);
                                fValues[retPointer] = fValues[retPointer] / div;
                            }
                            break;
                        }
                    // Bytes A B C D are placed as B A D C. On a little-endian machine the float's
                    // high word is then the second register (C D) and its low word the first (A
                    // B).
                    case 2:
                        {
                            cByte[1] = retBuffer[retPos++];
                            cByte[0] = retBuffer[retPos++];
                            cByte[3] = retBuffer[retPos++];
                            cByte[2] = retBuffer[retPos++];

                            fValues[retPointer] = BitConverter.ToSingle(cByte, 0);
                            break;
                        }
                    // Bytes A B C D are fully reversed, so the first register is the float's high
                    // word: 0x41 0x20 0x00 0x00 gives 10.0.
                    case 3:
                        {
                            cByte[3] = retBuffer[retPos++];
                            cByte[2] = retBuffer[retPos++];
                            cByte[1] = retBuffer[retPos++];
                            cByte[0] = retBuffer[retPos++];
                            fValues[retPointer] = BitConverter.ToSingle(cByte, 0);
                            break;
                        }
                }
                retPointer++;
            }
        }
        #endregion
        //________________________________________________________________________
        // CopyValuesToBytes: Kopiert Werte ggf. nach Int Wandlung in den Sendepuffer.

        #region CopyValuesToBytes
        private void CopyValuesToBytes(Int16 iFormat,	// Format der Binärinformation 1=long 2=float 
                                        Byte noDec,		// Anzahl Nachpunktstellen Float -> int
                                        ref Byte[] sendBuffer,		// Auszugebende Daten
                                        Int16 maxBytes,			// Anzahl der zurückgegebenen Bytes
                                        Single[] fValues,		// Werte, die ausgegeben werden sollen
                                        Int16 noValues)			// Anzahl der auszugebenden Werte
        {
            Byte[] cByte = new Byte[4];
            Int16 noBytes;

            // For formats other than 0, count is cut down to the number of values that fit in
            // maxBytes.
            Int16 count = noValues;
            if (iFormat == 0)
            {
                noBytes = noValues;
                if (noBytes > maxBytes)
                    count = noBytes;
            }
            else
                if (iFormat == 1)
                {
                    noBytes = (Int16)(noValues * 2);
                    if (noBytes > maxBytes)
                        count = (Int16)(maxBytes / 2);
                }
                else
                {
                    noBytes = (Int16)(noValues * 4);
                    if (noBytes > maxBytes)
                        count = (Int16)(maxBytes / 4);
                }

            Int16 retPointer = 0;
            Int16 retPos = 0;
            Byte bValue = 0;
            Int16 shortValue = 0;
            while (retPointer < count)
            {
                // Only format 1 is multiplied by 10^noDec, and the caller's fValues entry is
                // changed in place: 12.3 with noDec 1 becomes 123.
                if (iFormat == 1 && noDec > 0)
                {
                    Single div = (float)Math.Pow(10, noDec);
                    fValues[retPointer] = fValues[retPointer] * div;
                }

                switch (iFormat)
                {
                    case 0:
                        {
                            // Convert.ToByte rounds halves to even and throws OverflowException
                            // outside 0 to 255.
                            bValue = Convert.ToByte(fValues[retPointer]);
                            sendBuffer[retPos++] = bValue;
                            break;
                        }
                    // Other formats, 1 included, are sent as a signed big-endian 16-bit word.
                    // Convert.ToInt16 throws outside -32768 to 32767, and 300 goes out as 0x01
                    // 0x2C.
                    default:
                        {
                            shortValue = Convert.ToInt16(fValues[retPointer]);
                            cByte = BitConverter.GetBytes(shortValue);
                            sendBuffer[retPos++] = cByte[1];
                            sendBuffer[retPos++] = cByte[0];
                            break;
                        }
                    // Mirrors format 2 of CopyToValues: machine bytes b0 b1 b2 b3 go out as b1 b0
                    // b3 b2, low word first.
                    case 2:
                        {
                            cByte = BitConverter.GetBytes(fValues[retPointer]);

                            sendBuffer[retPos++] = cByte[1];
                            sendBuffer[retPos++] = cByte[0];
                            sendBuffer[retPos++] = cByte[3];
                            sendBuffer[retPos++] = cByte[2];

                            break;
                        }
                    // The full reversal sends the float big-endian, so 10.0 goes out as 0x41 0x20
                    // 0x00 0x00.
                    case 3:
                        {
                            cByte = BitConverter.GetBytes(fValues[retPointer]);

                            sendBuffer[retPos++] = cByte[3];
                            sendBuffer[retPos++] = cByte[2];
                            sendBuffer[retPos++] = cByte[1];
                            sendBuffer[retPos++] = cByte[0];
                            break;
                        }

                }
                retPointer++;
            }
        }
        #endregion

    }
}
