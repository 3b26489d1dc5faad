/*
 * Converts between single values and the byte layouts used on a fieldbus, and writes an optional
 * debug log. ExtractValueFromArray turns received bytes into a Single and ValueToByteArray turns a
 * value into bytes to send. Both pick the width from a format code 0 to 6 and reorder bytes
 * through SwapBytes and SwapFloatBytes according to a memory format and a bus format.
 * ExtractValueFromArray returns 65542 for empty input or an unknown format, and ValueToByteArray
 * returns it for an unknown format. AddMessageToLogFile appends timestamped lines only while a
 * marker file exists, and a static flag makes the first call in a process start the log afresh.
 * Every member but the constructor is static.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisible(false)]
    public class IFCUTILS
    {
        #region public
        public IFCUTILS()
        {

        }
        //________________________________________________________________________
        // SetParameterInRegistry
        static bool m_bMessageInit = false;

        /// <summary>
        /// Does no work and returns true whatever the arguments are.
        /// </summary>
        public static bool SetParameterInRegistry(Int32 nMemFormat, Int32 nBusFormat, Int32 nPbParamOffset, Int32 addr)
        {
            return (true);
        }
        /// <summary>
        /// Like the four-argument overload, it does no work and returns true.
        /// </summary>
        public static bool SetParameterInRegistry(Int32 nMemFormat, Int32 nBusFormat, Int32 addr)
        {
            return (true);
        }
        //________________________________________________________________________
        // ConvertStringToByteArray: legt einen ByteArray an der ein String beinhaltet
        public static Byte[] ConvertStringToByteArray(string szStringIn)
        {
            // One extra byte holds the 0 terminator, and a null string throws here. Each char
            // keeps only its low 8 bits, so "AB" gives 65, 66, 0 and a char above 255 loses its
            // high byte.
            Byte[] byte_out = new Byte[szStringIn.Length + 1];
            for (int i = 0; i < szStringIn.Length; i++)
            {
                byte_out[i] = (Byte)szStringIn[i];
            }
            byte_out[szStringIn.Length] = 0;
            return (byte_out);
        }
        //________________________________________________________________________
        // GetBytesFromByteArray: holt aus einem Byte-Array einzelne Bytes und gibt nun diese zurück

        /// <summary> 
        /// Holt aus einem Byte-Array einzelne Bytes und gibt nun diese zurück
        /// </summary>		
        /// <param name="bytes_in">byte_Array-Übergabe</param>   
        /// <param name="nBytes">Bytes-array-zähler</param>   

        public static Byte[] GetBytesFromByteArray(Byte[] bytes_in, Int16 nBytes)
        {

            Int32 numBytes;
            // A negative count yields an empty array. The copy also stops at the end of bytes_in,
            // so nBytes 4 with a two-byte input gives those two bytes followed by two zeros.
            if (nBytes < 0)
            {
                numBytes = 0;
            }
            else
            {
                numBytes = nBytes;
            }

            Byte[] bytes_out = new Byte[numBytes];

            for (int i = 0; i < numBytes && i < bytes_in.Length; i++)
            {
                bytes_out[i] = bytes_in[i];
            }

            return (bytes_out);
        }

        // ___________________________________________________________
        // ExtractValueFromArray : entnimmt aus einem Feld Multi-Byte-Werte
        public static Int64 ExtractValueFromArray(Byte[] bytesIn, Int16 noBytes, ref Single retValue, Int16 iFormat, Int32 nMemFormat, Int32 nBusFormat)
        {

            // Empty input skips every format and ends in 65542, with retValue left unchanged.
            if (bytesIn.Length > 0)
            {
                // noBytes sets the copy's length. BitConverter below throws if the array it ends
                // up reading is shorter than the format's width of 2 or 4 bytes.
                Byte[] valByte = new Byte[noBytes];

                //
                // bei Speicherdreher _immer_  tauschen
                //
                for (int i = 0; i < noBytes && i < bytesIn.Length; i++)
                {
                    valByte[i] = bytesIn[i];
                }

                // SwapBytes works in place on bytesIn and returns it, so valByte then refers to
                // bytesIn and the copy made above is dropped. A last byte without a partner at the
                // end of bytesIn stays in place.
                if (((nMemFormat == 1) && (nBusFormat == 0)) || ((nMemFormat == 1) && (nBusFormat == 1)))
                {
                    valByte = SwapBytes(bytesIn, noBytes);
                }

                // Formats 0 and 1 are 8-bit, 2 and 3 are 16-bit and 4 and 5 are 32-bit integers,
                // with odd codes unsigned; 6 is a 32-bit float.
                switch (iFormat)
                {
                    case 0:             //int (signed)
                        {
                            // With memory format 1 and bus format 0, this second pair swap undoes
                            // the first on bytes 0 and 1, so byte 0 is again the first byte
                            // received. Casting to SByte makes 0xFF read as -1.
                            if ((nMemFormat == 1) && (nBusFormat == 0))
                            {
                                valByte = SwapBytes(bytesIn, 2);
                            }
                            // Formats 0 and 1 use only the first byte.
                            retValue = unchecked((SByte)valByte[0]);
                            return (0);
                        }
                    case 1:             //int (unsigned)
                        {
                            if ((nMemFormat == 1) && (nBusFormat == 0))
                            {
                                valByte = SwapBytes(bytesIn, 2);
                            }
                            retValue = valByte[0];
                            return (0);
                        }
                    case 2:             //int (signed)
                        {
                            // Bus format 0 swaps the first pair, so the bytes 0x12, 0x34 read as
                            // 0x1234 = 4660 on a little-endian machine. If memory format 1 already
                            // swapped the pair above, this swaps it back.
                            if (nBusFormat == 0)
                            {
                                valByte = SwapBytes(bytesIn, 2);
                            }
                            retValue = BitConverter.ToInt16(valByte, 0);
                            return (0);
                        }
                    case 3:             //int (unsigned)
                        {
                            if (nBusFormat == 0)
                            {
                                valByte = SwapBytes(bytesIn, 2);
                            }
                            retValue = BitConverter.ToUInt16(valByte, 0);
                            return (0);
                        }
                    case 4:             //int (signed)
                        {
                            // SwapBytes exchanges bytes within each pair and does not reverse all
                            // four, so 0x11 0x22 0x33 0x44 becomes 0x22 0x11 0x44 0x33, which
                            // reads as 0x33441122 on a little-endian machine.
                            if (nBusFormat == 0)
                            {
                                valByte = SwapBytes(bytesIn, 4);
                            }
                            retValue = BitConverter.ToInt32(valByte, 0);
                            return (0);
                        }
                    case 5:             //int (unsigned)
                        {
                            if (nBusFormat == 0)
                            {
                                valByte = SwapBytes(bytesIn, 4);
                            }
                            retValue = BitConverter.ToUInt32(valByte, 0);
                            return (0);
                        }
                    case 6:
                        {               //float
                            // SwapFloatBytes returns a new reversed array, so 0x11 0x22 0x33 0x44
                            // reads as 0x11223344 on a little-endian machine. An input shorter
                            // than four bytes comes back as it is.
                            if (nBusFormat == 0)
                            {
                                valByte = SwapFloatBytes(bytesIn);
                            }
                            retValue = BitConverter.ToSingle(valByte, 0);
                            return (0);
                        }
                }
            }
            // Reached for empty input or for any iFormat outside 0 to 6.
            return (65542);        // falsches Format
        }

        // ___________________________________________________________
        // ValueToByteArray : schreibt einen Wert in einen Byte Array gemäß seines Formates
        public static Int64 ValueToByteArray(ref Byte[] valBytes, ref UInt16 noBytes, object value, Int16 iFormat, Int32 nMemFormat, Int32 nBusFormat)
        {
            // A null value returns 0 with valBytes and noBytes left as they were. Otherwise
            // valBytes is replaced by a new array of 2 bytes for formats 0 to 3 and 4 for the
            // rest, and noBytes tells how many of them the caller should send.
            if (value != null)
            {
                // Convert.ToDecimal throws for a value it cannot convert. Going through decimal
                // lets each format clamp to its range before narrowing.
                Decimal checkValue = Convert.ToDecimal(value);
                SByte int8;
                Byte uint8;
                Int16 int16;
                UInt16 uint16;
                Int32 int32;
                UInt32 uint32;
                Single float32;

                switch (iFormat)
                {
                    case 0: // int (signed byte -128 .. +127)
                        {
                            if (checkValue > 127)
                            {
                                checkValue = 127;
                            }
                            else if (checkValue < -128)
                            {
                                checkValue = -128;
                            }

                            // Convert rounds to the nearest integer with halves to even, so 2.5
                            // gives 2; 300 has already been clamped to 127.
                            int8 = Convert.ToSByte(checkValue);
                            // The signed byte is widened to 16 bits, so -1 gives 0xFF, 0xFF.
                            // Because noBytes is 1, only the first byte counts, and that is the
                            // low byte on a little-endian machine.
                            valBytes = BitConverter.GetBytes((Int16)int8);
                            noBytes = 1;
                            break;
                        }

                    case 1: // int (unsigned byte 0 .. 255)
                        {
                            if (checkValue > 255)
                            {
                                checkValue = 255;
                            }
                            else if (checkValue < 0)
                            {
                                checkValue = 0;
                            }

                            uint8 = Convert.ToByte(checkValue);
                            // Unlike format 0, the high byte here is always 0.
                            valBytes = BitConverter.GetBytes((Int16)uint8);
                            noBytes = 1;
                            break;
                        }

                    case 2: // int (signed short)
                        {
                            if (checkValue > 32767)
                            {
                                checkValue = 32767;
                            }
                            else if (checkValue < -32768)
                            {
                                checkValue = -32768;
                            }

                            int16 = Convert.ToInt16(checkValue);
                            valBytes = BitConverter.GetBytes(int16);

                            // Bus format 0 makes the value big-endian on a little-endian machine,
                            // so 0x1234 goes out as 0x12, 0x34.
                            if (nBusFormat == 0) //Intel 2301 Modul
                            {
                                valBytes = SwapBytes(valBytes, 2);
                            }

                            // Wenn Speicheranwender Little Endian verwendet den Wert tauschen.
                            if (nMemFormat == 1) //Little Endian
                            {
                                // When bus format 0 and memory format 1 both apply, the two swaps
                                // cancel and the machine's own byte order remains.
                                valBytes = SwapBytes(valBytes, 2);
                            }
                            noBytes = 2;
                            break;
                        }

                    case 3: // int (unsigned short)
                        {
                            if (checkValue > 65535)
                            {
                                checkValue = 65535;
                            }
                            else if (checkValue < 0)
                            {
                                checkValue = 0;
                            }

                            uint16 = Convert.ToUInt16(checkValue);
                            valBytes = BitConverter.GetBytes(uint16);

                            if (nBusFormat == 0) //Intel 2301 Modul
                            {
                                valBytes = SwapBytes(valBytes, 2);
                            }

                            // Wenn Speicheranwender Little Endian verwendet den Wert tauschen.
                            if (nMemFormat == 1) //Little Endian
                            {
                                valBytes = SwapBytes(valBytes, 2);
                            }
                            noBytes = 2;
                            break;
                        }

                    case 4: // int (signed, 32 bit)
                        {
                            if (checkValue > 2147483647)
                            {
                                checkValue = 2147483647;
                            }
                            else if (checkValue < -2147483648)
                            {
                                checkValue = -2147483648;
                            }

                            int32 = Convert.ToInt32(checkValue);
                            valBytes = BitConverter.GetBytes(int32);

                            if (nBusFormat == 0) //Intel 2301 Modul
                            {
                                // For 32-bit values the swap is pairwise: 0x11223344 lies as 0x44
                                // 0x33 0x22 0x11 on a little-endian machine and goes out as 0x33
                                // 0x44 0x11 0x22.
                                valBytes = SwapBytes(valBytes, 4);
                            }

                            // Wenn Speicheranwender Little Endian verwendet den Wert tauschen.
                            if (nMemFormat == 1) //Little Endian
                            {
                                valBytes = SwapBytes(valBytes, 4);
                            }
                            noBytes = 4;
                            break;
                        }

                    case 5: // int (unsigned, 32 bit)
                        {
                            if (checkValue > 4294967295)
                            {
                                checkValue = 4294967295;
                            }
                            else if (checkValue < 0)
                            {
                                checkValue = 0;
                            }

                            uint32 = Convert.ToUInt32(checkValue);
                            valBytes = BitConverter.GetBytes(uint32);

                            if (nBusFormat == 0) //Intel 2301 Modul
                            {
                                valBytes = SwapBytes(valBytes, 4);
                            }

                            // Wenn Speicheranwender Little Endian verwendet den Wert tauschen.
                            if (nMemFormat == 1) //Little Endian
                            {
                                valBytes = SwapBytes(valBytes, 4);
                            }
                            noBytes = 4;
                            break;
                        }

                    case 6: // float (32 bit)
                        {
                            // Floats are not clamped, and the conversion from decimal to float may
                            // round the value.
                            float32 = Convert.ToSingle(checkValue);
                            valBytes = BitConverter.GetBytes(float32);

                            if (nBusFormat == 0) //Intel 2301 Modul
                            {
                                // Bus format 0 reverses all four bytes into a new array.
                                valBytes = SwapFloatBytes(valBytes);
                            }

                            // Wenn Speicheranwender Little Endian verwendet den Wert tauschen.
                            if (nMemFormat == 1) //Little Endian
                            {
                                // With bus format 0 as well, the reversed bytes b3 b2 b1 b0 are
                                // pair-swapped into b2 b3 b0 b1, where b0 is the low byte of the
                                // float in machine order.
                                valBytes = SwapBytes(valBytes, 4);
                            }
                            noBytes = 4;
                            break;
                        }

                    default:
                        {
                            // For an unknown format, valBytes and noBytes are left untouched.
                            return (65542);        // falsches Format
                        }
                }
            }
            // Also returned for a null value, without writing anything.
            return (0);
        }

        /// <summary>
        /// Swaps adjacent pairs in place and returns the same array. A last byte without a partner
        /// in the array, such as the only byte of a one-byte array, stays in place.
        /// </summary>
        private static Byte[] SwapBytes(Byte[] bytesIn, Int32 noBytes)
        {
            {
                // With noBytes 4, 0x11 0x22 0x33 0x44 becomes 0x22 0x11 0x44 0x33, and noBytes 2
                // swaps only the first pair. An odd noBytes such as 3 still swaps bytes 2 and 3
                // when they exist.
                for (int i = 0; i < noBytes && i + 1 < bytesIn.Length; i += 2)
                {
                    var temp = bytesIn[i];
                    bytesIn[i] = bytesIn[i + 1];
                    bytesIn[i + 1] = temp;
                }
            }

            return (bytesIn);
        }

        // Float vom Intel-Format ins Motorola-Format tauschen
        private static Byte[] SwapFloatBytes(Byte[] bytesIn)
        {
            // The output is a fresh array, so the input is not changed. Fewer than four bytes
            // return the input array itself.
            byte[] outBytes = new byte[4];

            if (bytesIn.Length < 4)
            {
                return (bytesIn);
            }

            outBytes[0] = bytesIn[3];
            outBytes[1] = bytesIn[2];
            outBytes[2] = bytesIn[1];
            outBytes[3] = bytesIn[0];

            return (outBytes);
        }

        // ________________________________________________________________
        // MessageToFile :
        public static void AddMessageToLogFile(string msg)
        {
            try
            {
                // Logging runs only while the first file exists, and lines go to the second file.
                string fileName = @"C:\PELRAVEL-DEBUG\PbDebug.log";
                string logFileName = @"C:\PELRAVEL-DEBUG\ServerPbDebug.log";

                if (File.Exists(fileName))
                {
                    /* Write into Log-File */
                    if (!File.Exists(logFileName) || !m_bMessageInit)
                    {
                        // A StreamWriter opened with append false creates or truncates the log, so
                        // each process starts with an empty log on its first message.
                        m_bMessageInit = true;
                        StreamWriter sw ;
                        sw = new StreamWriter(logFileName, false);
                        sw.Close();
                    }

                    // Each message opens, writes, flushes and closes the file, so every line is on
                    // disk as soon as the call returns.
                    StreamWriter logWriter = File.AppendText(logFileName);
                    string messageTime = "[ " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] [D] ";
                    messageTime += msg;

                    logWriter.WriteLine(messageTime);
                    logWriter.Flush();
                    logWriter.Close();
                }
            }
            catch (Exception ex)
            {
                // Any I/O error is only printed to the console; the caller never sees it.
                Console.WriteLine(ex.Message);
            }
        }
        #endregion
    }
}
