/*
 * Reads values from and writes one value to the memory of a device reached through ProfibusIfcX.
 * SetComParameter picks the device number and OpenComport opens it. ReadData and WriteData then
 * repeat the driver call for a short window while it returns -3 or -4. IFCUTILS converts between
 * raw bytes and Singles, using the byte-order settings from SetProfibusParameter. Values are
 * scaled by NoDec decimal places except in the float format, and a bitNr above zero turns a read
 * into a single bit and a write into a read-modify-write of that bit.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace VeltaRen
{
    [ComVisible(false)]
    public class ProfibusX
    {

        /// <summary>
        /// Device number passed to every ProfibusIfcX call; SetComParameter sets it to LineId minus
        /// 50.
        /// </summary>
        public UInt16 m_DevNo;
        /// <summary>
        /// -1 while closed and the device number once OpenComport succeeds; only CloseComport
        /// checks it.
        /// </summary>
        public Int16 m_Hline;
        public Int16 m_Baud;
        public Int16 m_NoBits;
        public Int16 m_Retries;
        /// <summary>
        /// In milliseconds. It is passed to Open, and it serves as the retry window of reads and
        /// writes only when it lies between 11 and 99; otherwise 20 ms is used.
        /// </summary>
        public Int16 m_Timeout;
        private ProfibusIfcX m_IFC;
        public bool m_bRegistryDone;
        /// <summary>
        /// Byte-order codes handed to IFCUTILS on each read and write. Both fields are 0 until
        /// SetProfibusParameter sets them.
        /// </summary>
        public Int32 m_nBusFormat;
        public Int32 m_nMemFormat;
        public Int32 m_nOffset = 2000;

        //________________________________________________________________________
        // Portcon: Konstruktor

        #region Constructors
        public ProfibusX()
        {
            // Defaults only; the device stays closed until OpenComport.
            m_Hline = -1;
            m_DevNo = 0;
            m_Baud = 9600;
            m_NoBits = 7;
            m_Retries = 2;
            m_Timeout = 1000;
            m_IFC = new ProfibusIfcX();
        }
        #endregion

        //________________________________________________________________________
        // SetComParameter: Setzt Parameter für Com-Schnittstelle. Der eigentliche Aufruf muss mit SetComParameter({...}) erfolgen

        #region SetComParameter
        public void SetComParameter(
                                    Int16 LineId,		// Schnittstellennummer PC
                                    Int16 Retries,		// Wiederholungen der Verb. bei gestörten Übertragungen	
                                    Int16 TimeOut)		// TimeOut in ms intern wird ein Minimum von 50ms +1000/Baud verwendet ( 50ms sind der OS interne Buffer überlauf Detektor )
        {
            m_Hline = -1;
            // LineId 52 selects device 2. A LineId below 50 wraps in the unsigned cast, so 49
            // gives 65535.
            m_DevNo = (UInt16)(LineId - 50);
            m_Retries = Retries;
            m_Timeout = TimeOut;
        }
        #endregion

        //________________________________________________________________________
        // PortOpen: Öffnet den Port mit den Parametern, die bei SetParameter angegeben wurden.

        #region PortOpen
        public Int64 OpenComport()
        {
            Int64 retCode = 0;

            // On failure m_Hline keeps its value, which SetComParameter sets to -1.
            retCode = m_IFC.Open(m_DevNo, m_Timeout);
            if (retCode == 0)
            {
                m_Hline = (Int16)m_DevNo;
            }
            return (retCode);
        }
        #endregion

        //________________________________________________________________________
        // GetVersion: Rückgabe der Version der Bibliothek
        #region GetVersion
        public string GetVersion()
        {
            // The assembly display name is followed directly by "Version: " and the version.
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
            // Returns 65538 without calling the driver when nothing is open.
            if (m_Hline < 0)
                return (65538);

            retCode = m_IFC.Close(m_DevNo);
            m_Hline = -1;
            return (retCode);
        }
        #endregion

        //________________________________________________________________________
        // ReadData: Liest Daten vom Master/Slave

        #region ReadData
        public Int64 ReadData(
                                PROFIBUSREADWRITE[] r,	// PROFIBUS Struktur Daten, welche gelesen werden sollen
                                ref Single[] retValues,	// Struktur für zurückgegebene Daten
                                Int16 noValues,					// Anzahl der auszulesenden Werte - sollte von Anwendung bestimmt werden
                                Boolean bNoBitMask)
        {
            // A batch is read entry by entry; the first failing entry ends it with its code.
            if (noValues > 1)
            {
                // Stops at whichever is shorter, noValues or r, and retValues must hold that many
                // entries. Each entry runs through the single-value path below with noValues 1.
                for (Int16 k = 0; k < noValues && k < r.Length; k++)
                {
                    Single[] oneValue = new Single[1];
                    Int64 rc = ReadData(new PROFIBUSREADWRITE[] { r[k] }, ref oneValue, 1, bNoBitMask);
                    if (rc != 0)
                        return (rc);
                    retValues[k] = oneValue[0];
                }
                return (0);
            }

            // From here on only r[0] is used.
            UInt16 memAddr = r[0].usMemAddr;
            Byte[] retBytes = new Byte[1024];		// maximal mögliche zurückgegeben Bytemenge
            Int16 noRetBytes = 0;
            Int64 retCode = 0;
            Int32 Timeout;
            if (m_Timeout > 10 && m_Timeout < 100)
                Timeout = m_Timeout;
            else
                Timeout = 20;

            // Masking keeps tick counts non-negative. If the count wraps past Int32.MaxValue, the
            // difference grows large and the loop ends.
            Int32 startCount = Environment.TickCount & Int32.MaxValue;
            Int32 endCount = Environment.TickCount & Int32.MaxValue;

            // The condition holds on entry, so at least one read always runs.
            while (System.Math.Abs(endCount - startCount) < Timeout)
            {
                // Other ReadWrite values read back through ReadFromWriteMemory, which the bit path
                // of WriteData uses because WriteData only accepts entries with ReadWrite nonzero.
                if (r[0].ReadWrite == 0)
                {
                    IFCUTILS.AddMessageToLogFile("StartReading MemAddr: " + memAddr);
                    retCode = m_IFC.Read(m_DevNo, memAddr, r[0].iFormat, ref retBytes);
                }
                else
                {
                    IFCUTILS.AddMessageToLogFile("StartReading WriteMem, MemAddr: " + memAddr);
                    retCode = m_IFC.ReadFromWriteMemory(m_DevNo, memAddr, r[0].iFormat, ref retBytes);
                }

                // Only -3 and -4 are retried; any other code, success included, ends the loop. If
                // the window runs out, the last -3 or -4 is returned.
                if (retCode != -3 && retCode != -4)
                    break;

                IFCUTILS.AddMessageToLogFile("Reading ErrorCode: " + retCode);
                // Sleep(0) yields the rest of the time slice, so retries follow each other without
                // a fixed delay.
                System.Threading.Thread.Sleep(0);
                endCount = Environment.TickCount & Int32.MaxValue;
            }

            if (retCode == 0)
            {
                Single iRetValue = (Single)(-9999.9);
                IFCUTILS.AddMessageToLogFile("EndReading MemAddr: " + memAddr);

                // The byte count is the length of the array the driver left, which is 1024 unless
                // the driver replaced it.
                noRetBytes = (Int16)retBytes.Length;
                // An iFormat outside 0 to 6 yields 65542, which is passed back.
                retCode = IFCUTILS.ExtractValueFromArray(retBytes, noRetBytes, ref iRetValue, r[0].iFormat, m_nMemFormat, m_nBusFormat);

                if (retCode != 0)
                {
                    return (retCode);
                }
                // Every format except float (6) is scaled, matching WriteData.
                if (r[0].iFormat != 6)
                {
                    // NoDec 2 turns 1234 into 12.34.
                    for (Int16 i = r[0].NoDec; i > 0; i--)
                    {
                        iRetValue /= 10;
                    }
                }

                if (r[0].bitNr > 0 && !bNoBitMask)
                {
                    // Bit 1 is the lowest bit, so the value 5 with bitNr 3 masks with 4 and yields
                    // 1.
                    Int64 wholeValue = (Int64)iRetValue;
                    iRetValue = (Single)(wholeValue & (1 << (r[0].bitNr - 1)));
                    if (iRetValue > 0)
                    {
                        iRetValue = 1;
                    }
                    else
                    {
                        iRetValue = 0;
                    }
                }

                // retValues[0] is written only on success; a failure leaves it as it was.
                retValues[0] = iRetValue;
            }
            return (retCode);
        }
        #endregion
        //________________________________________________________________________
        // WriteData: Schreibt Daten auf Master/Slave

        #region WriteData
        public Int64 WriteData(
                                PROFIBUSREADWRITE[] w,	// PROFIBUS Struktur Daten, welche geschrieben werden sollen
                                Single[] writeValues,	// Struktur für zu schreibenden Werte 
                                Int16 noValues)
        {

            Int64 retCode = 0x10003;
            UInt16 memAddr;
            // Replaced by the 2- or 4-byte array that ValueToByteArray builds, and NoBytes then
            // says how many bytes to send.
            Byte[] sendBytes = new Byte[10];		// Bytezahl Schreiben
            Single writeVal;
            UInt16 NoBytes = 0;		// Bytezahl Schreiben
            memAddr = w[0].usMemAddr;
            writeVal = writeValues[0];

            // Konsistenz prüfen
            if (w[0].ReadWrite == 0)
            {
                // Read/Write muss bei Read=0 sein, ansonsten Info an ModulDriver
                return (1112);
            }
            // Bit gesetzt
            if (w[0].bitNr > 0)
            {
                Single[] iValue2 = new Single[1];
                Byte iBit = w[0].bitNr;
                // bitNr is cleared for the read so it returns the whole word, then restored.
                w[0].bitNr = 0;
                retCode = ReadData(w, ref iValue2, 1, true);
                w[0].bitNr = iBit;
                if (retCode == 0)
                {
                    // With bitNr 2, word 0x0005 and writeValues[0] of 1, clearing gives 0x0005 and
                    // the OR with 0x0002 gives 0x0007. A value of 0 or less clears the bit.
                    UInt16 sValue = (UInt16)iValue2[0];
                    UInt16 mask = (UInt16)(1 << (iBit - 1));
                    mask = (UInt16)(65535 - mask);
                    sValue = (UInt16)(sValue & mask);
                    mask = writeValues[0] > 0 ? (UInt16)1 : (UInt16)0;
                    mask = (UInt16)(mask << (iBit - 1));
                    // A signed word goes out as the signed value ReadData gives for it (0x80F0 is
                    // -32528), so that its high bit is kept and not clamped.
                    writeVal = w[0].iFormat == 2 ? (Int16)(sValue | mask) : (sValue | mask);
                }
                else
                {
                    return (retCode);
                }
            }
            else
            {
                // Without a bit number, the value is multiplied by 10 per decimal place unless it
                // is a float. 12.34 with NoDec 2 becomes 1234, which ValueToByteArray rounds to an
                // integer.
                if (w[0].iFormat != 6)
                    for (Int16 i = w[0].NoDec; i > 0; i--)
                    {
                        writeVal *= 10;
                    }
            }

            // A failed conversion, such as 65542 for an unknown format, returns before the device
            // is touched.
            retCode = IFCUTILS.ValueToByteArray(ref sendBytes, ref NoBytes, writeVal, w[0].iFormat, m_nMemFormat, m_nBusFormat);
            if (retCode != 0)
            {
                return (retCode);
            }

            Int32 Timeout;
            if (m_Timeout > 10 && m_Timeout < 100)
                Timeout = m_Timeout;
            else
                Timeout = 20;
            Int32 startCount = Environment.TickCount & Int32.MaxValue;
            Int32 endCount = Environment.TickCount & Int32.MaxValue;

            while (System.Math.Abs(endCount - startCount) < Timeout)
            {
                // Follows the retry rule of ReadData: only -3 and -4 repeat within the window.
                retCode = m_IFC.Write(m_DevNo, memAddr, w[0].iFormat, sendBytes, NoBytes);
                if (retCode != -3 && retCode != -4)
                    break;
                System.Threading.Thread.Sleep(0);
                endCount = Environment.TickCount & Int32.MaxValue;
            }
            return (retCode);
        }
        #endregion
        //________________________________________________________________________
        // SetProfibusParameter: Setzt Informationen für den DLL-Treiber

        #region SetProfibusParameter
        public Boolean SetProfibusParameter(Int32 nMemFormat, Int32 nBusFormat, Int32 nPbParamOffset)
        {

            // Only stores the values, which apply to the next read or write, and always returns
            // true.
            m_nBusFormat = nBusFormat;
            m_nMemFormat = nMemFormat;
            m_nOffset = nPbParamOffset;
            return (true);
        }
        #endregion

    }
}
