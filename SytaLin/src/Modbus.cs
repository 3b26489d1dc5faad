/*
 * Wraps a native Modbus library through P/Invoke. A line is opened over serial or TCP/IP and its
 * handle is kept in m_Hline, which read and write calls use until CloseComport sets it back to -1.
 * Each public read or write first checks its inputs, the handle and m_Disposed, and returns a
 * numeric status code without calling the library when a check fails. Every method that calls the
 * library raises m_CommActiveCount before the call and lowers it through DecrementCommActiveCount
 * on both the normal and the exception path. Replies are decoded from byte 3 onward, with byte 2
 * taken as the data byte count, by the CopyToValues and CopyToValuesNew overloads, and outgoing
 * values are encoded by CopyValuesToBytes and CopyValuesToBytesNew; when a bit is given, the write
 * methods first read the current register and merge that one bit into it.
 */
using System;
using System.Runtime.InteropServices;
using Opc.Ae;


namespace SytaLin
{
	/// <summary>
	/// Holds the connection settings and the single native line handle for one line.
	/// ComVisible(false) keeps the class out of the assembly's COM type exposure.
	/// </summary>
	[ComVisible(false)]
	public class Modbus
	{
		/// <summary>
		/// Line number passed as line_id to dll_mbus_open; the TCP/IP open does not use it.
		/// </summary>
		public short m_LineId;

		/// <summary>
		/// Handle returned by the native open call, where -1 means no open line. Read and write
		/// calls return 65538 while it is negative, after their word-count check, and CloseComport
		/// returns 65538 without calling the library.
		/// </summary>
		public short m_Hline;
		/// <summary>
		/// Baud rate, bit count, parity and stop bits are passed unchanged to dll_mbus_open only.
		/// </summary>
		public int m_Baud;
		public short m_NoBits;
		public short m_Parity;
		public short m_Stopbits;
		/// <summary>
		/// Retries and timeout are passed to both the serial and the TCP/IP open calls.
		/// </summary>
		public short m_Retries;
		public short m_Timeout;

		// communication Parameter Ethernet
		public string m_szIpAddress;
		/// <summary>
		/// Port for dll_mbus_openEthernet; the constructor default 502 is the registered Modbus TCP
		/// port.
		/// </summary>
		public ushort m_usTcpPort;

		/// <summary>
		/// Passed as mode only to the TCP/IP open; the serial open is always given 0, even though
		/// SetComParameter stores a mode here.
		/// </summary>
		public short m_Mode;
		/// <summary>
		/// When true, OpenComport and the read and write methods return 65568, GetVersion returns
		/// an empty string, and DecrementCommActiveCount forces the counter to 0. CloseComport does
		/// not check it. This class only reads it.
		/// </summary>
		public bool m_Disposed;
		/// <summary>
		/// Number of calls currently between their increment and DecrementCommActiveCount.
		/// DecrementCommActiveCount never lets it go below 0.
		/// </summary>
		public int m_CommActiveCount;

		/// <summary>
		/// Callers treat a return of 0 as success and then read the line handle from h_line.
		/// </summary>
		[DllImport("MBusRTU.dll", EntryPoint = "dll_mbus_open")]
		private static extern short dll_mbus_open(short line_id, int baud, short nr_bits, short parity, short stopbits, short retries, short time_out, short mode, ref short h_line);

		/// <summary>
		/// The address string is marshalled with the DllImport default, which is ANSI.
		/// </summary>
		[DllImport("MBusRTU.dll", EntryPoint = "dll_mbus_openEthernet")]
		private static extern short dll_mbus_openEthernet(String szIPAddress, ushort usTcpPort, short retries, short time_out, short mode, ref short p_h_line);

		[DllImport("MBusRTU.dll", EntryPoint = "dll_mbus_close")]
		private static extern short dll_mbus_close(short h_line);

		/// <summary>
		/// retBuffer is passed as a ref to its first element so the library writes into the managed
		/// array, and maxLen gives the number of bytes it may use. Reads pass null as sendBuffer.
		/// </summary>
		[DllImport("MBusRTU.dll", EntryPoint = "dll_mbus_ReadWrite")]
		private static extern short dll_mbus_ReadWrite(short h_line, short addr, short func,
			ushort memAddr, short noWords, short maxLen, ref byte retBuffer, byte[] sendBuffer);

		/// <summary>
		/// Takes separate receive and send register ranges in one call, used for the
		/// index-addressed block requests.
		/// </summary>
		[DllImport("MBusRTU.dll", EntryPoint = "dll_mbus_BlockReadWrite")]
		private static extern short dll_mbus_BlockReadWrite(short h_line, short addr, short func,
			ushort memAddrRecv, short noWordsRecv, ushort memAddrSend, short noWordsSend, short maxLen,
			ref byte retBuffer, ref byte CountRecv, byte[] sendBuffer);

		/// <summary>
		/// GetVersion uses the returned value as the number of characters written to retBuffer.
		/// </summary>
		[DllImport("MBusRTU.dll", EntryPoint = "dll_mbus_GetVersionString")]
		private static extern short dll_mbus_GetVersionString(ref byte retBuffer, short maxChar);

		/// <summary>
		/// Defaults let a line be opened without calling a setter: handle -1 (closed), 38400 baud,
		/// 8 bits, 1 stop bit, 2 retries, timeout 1000 and port 502. The default address is stored
		/// as written and does not go through the normalising in SetTcpIpParameter.
		/// </summary>
		public Modbus()
		{
			m_Hline = -1;
			m_LineId = 0;
			m_Baud = 38400;
			m_NoBits = 8;
			m_Parity = 0;
			m_Stopbits = 1;
			m_Retries = 2;
			m_Timeout = 1000;

			// communication Parameter Ethernet
			m_szIpAddress = "000.000.000.000";
			m_usTcpPort = 502;

			m_Mode = 0;
			m_Disposed = false;
			m_CommActiveCount = 0;
		}

		#region Public Methods

		/// <summary>
		/// Replaces all serial settings and also sets m_Hline to -1 without a native close. Close
		/// an open line before calling this, or its handle can no longer be reached through this
		/// object.
		/// </summary>
		public void SetComParameter(short LineId, int Baud, short NoBits, short Parity, short Stopbits, short Retries, short TimeOut, short Mode)
		{
			m_Hline = -1;
			m_LineId = LineId;
			m_Baud = Baud;
			m_NoBits = NoBits;
			m_Parity = Parity;
			m_Stopbits = Stopbits;
			m_Retries = Retries;
			m_Timeout = TimeOut;
			m_Mode = Mode;
		}

		/// <summary>
		/// The new address and port take effect only on the next OpenComport(1); m_Hline is not
		/// touched. An octet of all zeros such as 000 becomes 0, and a null address throws from
		/// Split.
		/// </summary>
		public void SetTcpIpParameter(String szIpAddress, ushort usTcpPort)
		{
			// Leading zeros of each octet are dropped ("192.168.000.010" gives "192.168.0.10").
			string szIpAddressTemp = String.Join(".", Array.ConvertAll(szIpAddress.Split('.'), o => o.TrimStart('0').Length > 0 ? o.TrimStart('0') : "0"));
			m_szIpAddress = szIpAddressTemp;
			m_usTcpPort = usTcpPort;
		}

		/// <summary>
		/// A port type of 0 opens the serial line with m_LineId and the serial settings, and 1
		/// opens TCP/IP with m_szIpAddress and m_usTcpPort. Any other value returns 65536 without a
		/// native call. The handle is stored only when the library returns 0 and the handle is not
		/// negative. An open line is not closed first.
		/// </summary>
		public long OpenComport(short sPortType)
		{
			long retValue = 0;
			short h_line = -1;

			// Checked before the counter is raised, so a disposed object returns here without
			// changing the counter.
			if (m_Disposed)
			{
				return 65568;
			}

			try
			{
				// Raised before the native call and lowered both after it and in the catch block,
				// so the count returns to its earlier value whether the call succeeds or throws.
				m_CommActiveCount++;

				if (sPortType == 0)		// serial port
				{
					retValue = dll_mbus_open(m_LineId, m_Baud, m_NoBits, m_Parity, m_Stopbits, m_Retries, m_Timeout, 0, ref h_line);
				}
				else if (sPortType == 1)	// tcp/ip
				{
					retValue = dll_mbus_openEthernet(m_szIpAddress, m_usTcpPort, m_Retries, m_Timeout, m_Mode, ref h_line);
				}
				else
				{
					retValue = 65536;
				}

				// A nonzero library status is returned as it is. -17 is returned only when the
				// library reports success but gives back a negative handle.
				if (retValue != 0)
				{
					m_Hline = -1;
				}
				else if (h_line < 0)
				{
					m_Hline = -1;
					retValue = -17;
				}
				else
				{
					m_Hline = h_line;
				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				// Rethrows as a plain Exception with the same message and the original's inner
				// exception. Callers therefore see only System.Exception, without the original
				// exception object or its stack trace.
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Asks the library for up to 200 characters in a 1024-byte buffer and builds a string of
		/// exactly the returned count. A count of 0 or less gives an empty string. No open line is
		/// needed.
		/// </summary>
		public String GetVersion()
		{
			String sVersion = "";
			byte[] retBuffer = new byte[1024];

			if (m_Disposed)
			{
				return sVersion;
			}

			try
			{
				m_CommActiveCount++;
				short nrChars = dll_mbus_GetVersionString(ref retBuffer[0], 200);

				if (nrChars > 0)
				{
					char[] byValue = new char[nrChars];
					// Each byte becomes the char with the same code, so bytes above 127 map to
					// Latin-1 code points and are not decoded as UTF-8 or as the system code page.
					for (int i = 0; i < (short)nrChars; i++) byValue[i] = Convert.ToChar(retBuffer[i]);
					sVersion = new String(byValue, 0, (int)nrChars);
				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return sVersion;
		}

		/// <summary>
		/// With no open line this returns 65538 and does not reach the library, so a second close
		/// makes no native call. m_Hline is reset to -1 whatever status the close returns, so a
		/// failed close still leaves the object closed, unless the native call throws.
		/// </summary>
		public long CloseComport()
		{
			long retValue = 0;

			if (m_Hline < 0)
			{
				return 65538;
			}

			try
			{
				m_CommActiveCount++;

				retValue = dll_mbus_close(m_Hline);
				m_Hline = -1;

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Reads r.noWords registers at r.memAddr from device r.addr with function r.rFunc and
		/// decodes them into the caller's retValues using r.iFormat and r.NoDec, writing at most
		/// noValues entries. On a nonzero status retValues is left unchanged. When r.Bit is above 0
		/// and bNoBitMask is false, retValues[0] is replaced by 0 or 1 for that bit.
		/// </summary>
		public long ReadData(READWRITE r, ref float[] retValues, short noValues, bool bNoBitMask)
		{
			long retValue = 0;

			// The checks run in this order, so a call with a word count of 0 and no open line
			// returns 65537, not 65538.
			if (r.noWords <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			try
			{
				m_CommActiveCount++;
				byte[] retBuffer;
				// Two bytes per word plus 100 spare. The length passed to the library is capped at
				// 256 while the array keeps its full size: 10 words give 120 and 120, and 100
				// words give a 300-byte array with maxLen 256.
				short maxLen = (short)(r.noWords * 2 + 100);

				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}

				retValue = dll_mbus_ReadWrite(m_Hline, r.addr, r.rFunc,
					r.memAddr, r.noWords, maxLen, ref retBuffer[0], null);

				if (retValue == 0)
				{
					byte[] noDec = new byte[1];
					short noBytes;

					noDec[0] = r.NoDec;

					// Byte 2 of the reply is taken as the number of data bytes, which sets how
					// many values CopyToValues decodes.
					noBytes = (short)(retBuffer[2]);
					CopyToValues(r.iFormat, noDec, retBuffer, ref retValues, noBytes, noValues);

					if (r.Bit > 0 && !bNoBitMask)
					{
						// GetBitValue returns a boxed int 0 or 1, which Convert.ToSingle turns
						// back into a float.
						retValues[0] = Convert.ToSingle(GetBitValue(retValues[0], r.Bit));
					}

				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Sends the same request and makes the same early returns as ReadData. It decodes through
		/// the object-based CopyToValuesNew, which reads iFormat as a data type in its low four
		/// bits and a byte order in the bits above, and keeps each value's own numeric type.
		/// </summary>
		public long ReadDataNew(READWRITE r, ref object[] retValues, short noValues, bool bNoBitMask)
		{
			long retValue = 0;

			if (r.noWords <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			try
			{
				m_CommActiveCount++;
				byte[] retBuffer;
				short maxLen = (short)(r.noWords * 2 + 100);

				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}

				retValue = dll_mbus_ReadWrite(m_Hline, r.addr, r.rFunc,
					r.memAddr, r.noWords, maxLen, ref retBuffer[0], null);

				if (retValue == 0)
				{
					byte[] noDec = new byte[1];
					short noBytes;

					noDec[0] = r.NoDec;

					noBytes = (short)(retBuffer[2]);
					CopyToValuesNew(r.iFormat, noDec, retBuffer, ref retValues, noBytes, noValues);

					if (r.Bit > 0 && !bNoBitMask)
					{
						// The bit result stays a boxed int 0 or 1, not the register's own type.
						retValues[0] = GetBitValue(retValues[0], r.Bit);
					}

				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Converts the value to uint through Opc.Convert.ChangeType and tests bit bitNo, counted
		/// from 1, so bitNo 1 is the lowest bit. A null value or a bitNo of 0 gives 0. For a value
		/// that converts to 6 (binary 110), bitNo 2 gives mask 2 and result 1, while bitNo 1 gives
		/// 0. Conversion failures are rethrown with the value in the message.
		/// </summary>
		private object GetBitValue(object value, byte bitNo)
		{
			uint iValue = 0;
			uint mask = 0;
			try
			{
				if (value == null)
					return 0;
				object objValue = Opc.Convert.ChangeType(value, typeof(uint));
				iValue = (uint)objValue;
				if (bitNo <= 0)
					return 0;
				mask = (uint)(1) << (bitNo-1);
				iValue &= mask;
				if (iValue == 0)
					return 0;
				return 1;
			}
			catch (Exception e)
			{
				throw new Exception("GetBitValue: value = " + value.ToString() + " " + e.Message, e.InnerException);
			}
		}

		/// <summary>
		/// Reads several items with one request, using r[0]'s device, function, start address and
		/// format for all of them, and each item's own NoDec. The i-th decoded value goes to
		/// retValues[i] and gets r[i]'s bit mask, so positions line up when each item holds one
		/// value in address order. An empty r gives 65537, because the word count stays 0.
		/// </summary>
		public long ReadMultiData(READWRITE[] r, ref float[] retValues, short noValues, bool bNoBitMask)
		{
			long retValue = 0;
			byte[] retBuffer;
			short maxLen, noBytes;
			short anzWerte = 0;
			byte[] noDec = new byte[r.Length];

			for (int i = 0; i < r.Length; i++)
			{
				// Item 0 and every item whose memAddr differs from the previous one are summed.
				// For example, three consecutive single-word items give anzWerte 3.
				if (i == 0 || r[i].memAddr != r[i - 1].memAddr)
				{
					// alle nacheinanderliegenden HoldingAdressen müssen zusammengezählt werden !
					// (aktuelle Demo 2011-06-20 : z.1   hat memAdr 7204
					//										z.2   hat memAdr 7205
					// 										MSK	  hat memAdr 7206	)
					anzWerte += r[i].noWords;
				}
				noDec[i] = r[i].NoDec;
			}

			if (anzWerte <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			try
			{
				m_CommActiveCount++;
				maxLen = (short)(anzWerte * 2 + 100);

				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}

				// The request starts at r[0].memAddr, so r[0] must hold the lowest address of the
				// run.
				retValue = dll_mbus_ReadWrite(m_Hline, r[0].addr, r[0].rFunc,
					r[0].memAddr, anzWerte, maxLen, ref retBuffer[0], null);

				if (retValue == 0)
				{
					noBytes = retBuffer[2];
					CopyToValues(r[0].iFormat, noDec, retBuffer, ref retValues, noBytes, noValues);

					for (int i = 0; i < (short)r.Length && i < retValues.Length; i++)
					{
						if (r[i].Bit > 0 && !bNoBitMask)
						{
							retValues[i] = Convert.ToSingle(GetBitValue(retValues[i], r[i].Bit));
						}
					}
				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Reads from the lowest memAddr to the highest memAddr + noWords in one request, then cuts
		/// each item's own registers out of the reply. Items may therefore overlap, repeat, be
		/// unsorted or leave gaps, and each item keeps its own format and NoDec. For example, items
		/// at 100 (1 word), 101 (1 word) and 102 (2 words) give a start of 100 and an end of 104,
		/// so 4 words are read from 100. Device and function still come from r[0].
		/// </summary>
		public long ReadMultiDataNew(READWRITE[] r, ref object[] retValues, short noValues, bool bNoBitMask)
		{
			long retValue = 0;
			byte[] retBuffer;
			short maxLen, noBytes;
			short anzWerte = 0;
			byte[] noDec = new byte[r.Length];
			// The start values are at opposite extremes, so the first item replaces both.
			ushort usMinMemAddr = 65535;
			ushort usMaxMemAddr = 0;

			for (int i = 0; i < r.Length; i++)
			{
				if (i > 0 && r[i].memAddr != r[i - 1].memAddr)
				{
					// alle nacheinanderliegenden HoldingAdressen müssen zusammengezählt werden !
					// (aktuelle Demo 2011-06-20 : z.1   hat memAdr 7204
					//										z.2   hat memAdr 7205
					// 										MSK	  hat memAdr 7206	)
					anzWerte += r[i].noWords;
				}
				noDec[i] = r[i].NoDec;
				usMinMemAddr = System.Math.Min(usMinMemAddr, r[i].memAddr);
				// The end is memAddr + noWords, one past the item's last register.
				usMaxMemAddr = System.Math.Max(usMaxMemAddr, (ushort)(r[i].memAddr + r[i].noWords));
			}
			// The span replaces the sum built in the loop. It is read as a short, so a span over
			// 32767 words becomes negative and returns 65537.
			anzWerte = (short)(usMaxMemAddr - usMinMemAddr);

			if (anzWerte <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			try
			{
				m_CommActiveCount++;
				maxLen = (short)(anzWerte * 2 + 100);

				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}

				// The request starts at the lowest address found, not at r[0].memAddr.
				retValue = dll_mbus_ReadWrite(m_Hline, r[0].addr, r[0].rFunc,
					usMinMemAddr, anzWerte, maxLen, ref retBuffer[0], null);

				if (retValue == 0)
				{
					noBytes = retBuffer[2];
					// An item is decoded only if its slice passes the size check against noBytes;
					// otherwise its retValues entry keeps whatever it held before.
					CopyToValuesNew(r, retBuffer, ref retValues, noBytes, noValues, usMinMemAddr);

					for (int i = 0; i < (short)r.Length && i < retValues.Length; i++)
					{
						if (r[i].Bit > 0 && !bNoBitMask)
						{
							retValues[i] = GetBitValue(retValues[i], r[i].Bit);
						}
					}
				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}
			return retValue;
		}

		/// <summary>
		/// Sends an index-addressed block request instead of a plain register read. Ten header
		/// bytes go into the 11-byte send buffer: the low two bytes of Datentyp, the four bytes of
		/// IdentNo, the lowest Index and the index count, each written high byte first on a
		/// little-endian host. These are the 5 send words passed to the library. Device and
		/// function come from r[0], and values are placed by Index through the index-based
		/// CopyToValues.
		/// </summary>
		public long BlockRead(READWRITE[] r, ref float[] retValues, short noValues, bool bNoBitMask)
		{
			long retValue = 0;
			byte[] retBuffer;
			byte[] sendBuffer = new byte[11];
			short maxLen;
			short anzWerte = 0;
			byte noBytes = 0;
			int i;

			for (i = 0; i < r.Length; i++)
			{
				anzWerte += r[i].noWords;
			}

			if (anzWerte <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			int sendBufPos = 0;
			byte[] u32 = BitConverter.GetBytes(r[0].Datentyp);
			short iMaxReg;		// higest register number to read
			short iMinReg;		// lowest register number to read

			try
			{
				m_CommActiveCount++;
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				u32 = BitConverter.GetBytes(r[0].IdentNo);
				sendBuffer[sendBufPos++] = u32[3];
				sendBuffer[sendBufPos++] = u32[2];
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];
				// MaxWordIndex ends up as the smallest Index and MaxRecvWordIndex as the largest;
				// the float pair does the same for items of format 3 only.
				ushort MaxWordIndex = 65535;
				ushort MaxRecvWordIndex = 0;
				ushort MaxFloatIndex = 65535;
				ushort MaxRecvFloatIndex = 0;
				for (int j = 0; j < r.Length; j++)
				{
					if (r[j].Index > MaxRecvWordIndex)
						MaxRecvWordIndex = r[j].Index;
					if (r[j].Index < MaxWordIndex)
						MaxWordIndex = r[j].Index;
					if (r[j].iFormat == 3)		// float
					{
						if (r[j].Index > MaxRecvFloatIndex)
							MaxRecvFloatIndex = r[j].Index;
						if (r[j].Index < MaxFloatIndex)
							MaxFloatIndex = r[j].Index;
					}
				}
				// If MaxFloatIndex is still 65535, no item has format 3 and every index counts as
				// one register.
				if (MaxFloatIndex == 65535)		// all 16bit
				{
					iMaxReg = (short)(MaxRecvWordIndex - MaxWordIndex + 1);
				}
				else if (MaxFloatIndex == MaxWordIndex)	// all floats
				{
					iMaxReg = (short)((MaxRecvWordIndex - MaxWordIndex + 1) * 2);
				}
				else
				{
					// Mixed case: one register for each index below the first float, then two per
					// float index. Indexes 10 and 11 as words with floats at 12 and 13 give 2 + 2
					// × 2 = 6 registers.
					iMaxReg = (short)(MaxFloatIndex - MaxWordIndex);	// regLen für floats vorerst abziehen (kommt gleich wieder dazu)
					iMaxReg += (short)((MaxRecvFloatIndex - MaxFloatIndex + 1) * 2);
				}

				u32 = BitConverter.GetBytes(MaxWordIndex);				// start index for recv words
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];
				// The index count sent in the header is largest − smallest + 1, and never less
				// than 1; the example above sends 4.
				iMinReg = (short)(MaxRecvWordIndex - MaxWordIndex + 1);
				if (iMinReg <= 0)
					iMinReg = 1;

				u32 = BitConverter.GetBytes((ushort)iMinReg);
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				// The reply buffer is sized from the index count at 2 bytes each plus 100, and the
				// length given to the library is capped at 256.
				maxLen = (short)(iMinReg * 2 + 100);
				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}

				// Receive range: start 1 with iMaxReg words. Send range: start 1 with the 5 header
				// words.
				retValue = dll_mbus_BlockReadWrite(m_Hline, r[0].addr, r[0].rFunc, 1, iMaxReg, 1, 5, maxLen,
					ref retBuffer[0], ref noBytes, sendBuffer);

				if (retValue == 0)
				{
					CopyToValues(r, MaxWordIndex, MaxRecvWordIndex, retBuffer, ref retValues);
					for (i = 0; i < (short)r.Length && i < retValues.Length; i++)
					{
						if (r[i].Bit > 0 && !bNoBitMask)
						{
							retValues[i] = Convert.ToSingle(GetBitValue(retValues[i], r[i].Bit));
						}
					}
				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Writes one value through the block request. The send buffer holds the same 10-byte
		/// header as BlockRead with a count of 1, followed by 4 value bytes from CopyValuesToBytes.
		/// The send length given to the library is 5 header words plus 2 for format 3, or plus 1
		/// for any other format. When w.Bit is set, the current word is first read through
		/// BlockRead with bit masking off, and only that bit is replaced.
		/// </summary>
		public long BlockWrite(READWRITE w, float fValue)
		{
			long retValue = 0;
			byte[] retBuffer;
			byte[] sendBuffer = new byte[15];
			short maxLen;
			short anzWerte = 0;
			byte noBytes = 0;

			anzWerte += w.noWords;

			if (anzWerte <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			// reading all bits
			if (w.Bit > 0)
			{
				float[] retValues = new float[1];
				READWRITE[] rw = new READWRITE[1];

				rw[0] = w;
				retValue = BlockRead(rw, ref retValues, 1, true);
				if (retValue != 0)
				{
					return retValue;
				}
				// With Bit 3 the mask is 4 and its inverse 65531. A read value of 13 (1101) is
				// cleared to 9, and a positive fValue sets it back to 13, while 0 or less leaves
				// 9. Formats 2, 3 and UINT16 keep the unsigned result; other formats pass it
				// through short, so results above 32767 become negative.
				ushort iValue = (ushort)retValues[0];
				ushort bValue = (ushort)((ushort)(1) << (w.Bit-1));
				bValue = (ushort)(65535 - bValue);
				iValue &= bValue;
				bValue = (fValue > 0) ? (ushort)1 : (ushort)0;
				bValue <<= (w.Bit - 1);
				fValue = (w.iFormat == 2 || w.iFormat == 3 || w.iFormat == (short)DATATYPE.MBus.UINT16) ? (iValue | bValue) : (short)(iValue | bValue);
			}

			int sendBufPos = 0;
			byte[] u32 = BitConverter.GetBytes(w.Datentyp);

			try
			{
				m_CommActiveCount++;
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				u32 = BitConverter.GetBytes(w.IdentNo);
				sendBuffer[sendBufPos++] = u32[3];
				sendBuffer[sendBufPos++] = u32[2];
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];
				// Only an iFormat of exactly 3 is sent as two registers.
				short iSendReg = (w.iFormat == 3) ? (short)2 : (short)1;

				u32 = BitConverter.GetBytes(w.Index);			// start index for send words
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				anzWerte = iSendReg;
				if (anzWerte <= 0)
					anzWerte = 1;

				// The item count in the header is always 1 for a write.
				u32 = BitConverter.GetBytes((ushort)1);
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				maxLen = (short)(anzWerte * 2 + 100);
				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}


				float[] sendValue = new float[1];
				byte[] byValues = new byte[4];
				sendValue[0] = fValue;
				// Four bytes are reserved, enough for one 32-bit value.
				CopyValuesToBytes(w.iFormat, w.NoDec, ref byValues, 4, sendValue, 1);

				for (int i = 0; i < 4; i++)
				{
					sendBuffer[sendBufPos++] = byValues[i];
				}

				retValue = dll_mbus_BlockReadWrite(m_Hline, w.addr, w.rFunc, 1, 1, 1, (short)(5 + iSendReg), maxLen,
					ref retBuffer[0], ref noBytes, sendBuffer);
				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Writes one value to w.memAddr on device w.addr with function w.wFunc, encoded by
		/// CopyValuesToBytes into a 100-byte buffer; w.noWords is passed unchanged as the register
		/// count. Returns 65538 with no open line and 65568 when disposed. When w.Bit is set, a
		/// failed read returns its status before anything is written.
		/// </summary>
		public long WriteData(READWRITE w, float fValue)
		{
			long retValue = 0;
			byte[] retBuffer = new byte[100];
			byte[] sendBuffer = new byte[100];

			float[] retValues = new float[2];
			short anzWerte = 1;

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			// The same bit read-modify-write is used as in BlockWrite, but with a plain register
			// read. The read must succeed before anything is written, otherwise the other bits
			// would be overwritten with 0. A one-register word goes out signed, as ReadData gives
			// it, so 0x8004 is -32764; the float formats 2 and 3 and UINT16 keep it unsigned.
			if (w.Bit > 0)
			{
				float[] retValues2 = new float[1];
				retValue = ReadData(w, ref retValues2, 1, true);
				if (retValue != 0)
				{
					return retValue;
				}
				ushort iValue = (ushort)retValues2[0];
				ushort bValue = (ushort)((ushort)(1) << (w.Bit-1));
				bValue = (ushort)(65535 - bValue);
				iValue &= bValue;
				bValue = (fValue > 0 ) ? (ushort)1 : (ushort)0;
				bValue <<= (w.Bit - 1);
				fValue = (w.iFormat == 2 || w.iFormat == 3 || w.iFormat == (short)DATATYPE.MBus.UINT16) ? (iValue | bValue) : (short)(iValue | bValue);
			}
			else if (w.wFunc == 5)		// coil, only bool
			{
				// 255 is then encoded in w.iFormat, so for the 16-bit formats the two bytes sent
				// are 0x00 0xFF.
				if (fValue > 0)
					fValue = 255;
				else
					fValue = 0;
			}

			try
			{
				m_CommActiveCount++;
				retValues[0] = fValue;
				// anzWerte is 1, so exactly one value is encoded.
				CopyValuesToBytes(w.iFormat, w.NoDec, ref sendBuffer, 100, retValues, anzWerte);

				retValue = dll_mbus_ReadWrite(m_Hline, w.addr, w.wFunc, w.memAddr, w.noWords,
					100, ref retBuffer[0], sendBuffer);

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Decodes the reply from byte 3 onward into fValues. The value count is noBytes divided by
		/// the width implied by iFormat: 1 for BYTE, 2 for INT16 and UINT16, 4 for any other
		/// format. The count is capped at maxAnzWerte; for example, noBytes 6 with INT16 gives 3
		/// values. Bytes are stored raw, words are read high byte first and scaled by noDec, and
		/// formats 2 and 3 are read as floats.
		/// </summary>
		private void CopyToValues(short iFormat, byte[] noDec, byte[] retBuffer, ref float[] fValues,
									short noBytes, short maxAnzWerte)
		{
			byte[] tempBuf = new byte[4];
			short i16;
			ushort u16;
			short curRetBufPos;
			short noWerte;

			if (iFormat == (short)DATATYPE.MBus.BYTE)		// byte
			{
				noWerte = noBytes;
			}
			else if (iFormat == (short)DATATYPE.MBus.INT16 || iFormat == (short)DATATYPE.MBus.UINT16)		// 16 bit
			{
				noWerte = (byte)(noBytes / 2);
			}
			else // 32 bit
			{
				noWerte = (byte)(noBytes / 4);
			}

			if (noWerte > maxAnzWerte)
				noWerte = maxAnzWerte;

			// Data starts after the three leading reply bytes, the last of which held the count.
			curRetBufPos = 3;
			for (short i = 0; i < noWerte; i++)
			{
				if (iFormat == (short)DATATYPE.MBus.BYTE)		// byte
				{
					tempBuf[0] = retBuffer[curRetBufPos++];
					fValues[i] = tempBuf[0];
					continue;
				}

				if (iFormat != 2 && iFormat != 3)	// 16 bit
				{
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];

					if (iFormat == (short)DATATYPE.MBus.INT16)	// Word
					{
						i16 = BitConverter.ToInt16(tempBuf, 0);
						fValues[i] = (float)i16;
					}
					else
					{
						u16 = BitConverter.ToUInt16(tempBuf, 0);
						fValues[i] = (float)u16;
					}

					// The word is divided by 10 to the power of its NoDec: a raw 1234 with NoDec 2
					// gives 12.34. Bytes and floats are not scaled.
					if (noDec[i] > 0) // number of decimal digits
					{
						float dv = (float)System.Math.Pow(10, noDec[i]);
						fValues[i] = fValues[i] / dv;
					}
				}
				else // 32 bit
				{
					// Format 2 takes the second register as the high word, each register high byte
					// first: the bytes 0x00 0x00 0x3F 0x80 give 1.0f. Format 3 is fully
					// big-endian, so 1.0f arrives as 0x3F 0x80 0x00 0x00.
					if (iFormat == 2)	// reverse word order
					{
						tempBuf[1] = retBuffer[curRetBufPos++];
						tempBuf[0] = retBuffer[curRetBufPos++];
						tempBuf[3] = retBuffer[curRetBufPos++];
						tempBuf[2] = retBuffer[curRetBufPos++];	// die letzten 16 Bits
					}
					else  // Rest
					{
						tempBuf[3] = retBuffer[curRetBufPos++];
						tempBuf[2] = retBuffer[curRetBufPos++];
						tempBuf[1] = retBuffer[curRetBufPos++];
						tempBuf[0] = retBuffer[curRetBufPos++];	// die letzten 16 Bits
					}
					fValues[i] = BitConverter.ToSingle(tempBuf, 0);
				}
			}
		}

		/// <summary>
		/// Walks the indexes from StartIndex to LastIndex, using 2 reply bytes for a 16-bit index
		/// and 4 for a float index, and stops once the bytes used reach the count in byte 2. An
		/// index takes the format of the first item with that Index. An index with no item reuses
		/// the previous format, starting from INT16. No NoDec scaling is applied.
		/// </summary>
		private void CopyToValues(READWRITE[] r, ushort StartIndex, ushort LastIndex, byte[] retBuffer,
								ref float[] fValues)
		{
			byte[] tempBuf = new byte[4];
			short i16;
			ushort u16;
			int anzRetBytes = retBuffer[2];
			short format = (short)DATATYPE.MBus.INT16;
			float fValue = 0;
			short curRetBufPos = 3;
			short curRetBuf = 0;
			int j;

			for (ushort iIndex = StartIndex; iIndex <= LastIndex && curRetBuf < anzRetBytes; iIndex++)
			{
				fValue = 0;
				for (j = 0; j < r.Length; j++)
				{
					if (r[j].Index == iIndex)
					{
						format = r[j].iFormat;
						break;
					}
				}
				// Only format 3 is read as a float. INT16 is read signed, and every other format
				// is read as an unsigned word.
				if (format != 3)	// 16 bit
				{
					// wert im r.Index enthalten
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
					curRetBuf += 2;

					if (format == (short)DATATYPE.MBus.INT16)	// Word
					{
						i16 = BitConverter.ToInt16(tempBuf, 0);
						fValue = i16;
					}
					else
					{
						u16 = BitConverter.ToUInt16(tempBuf, 0);
						fValue = u16;
					}
				}
				else // 32 bit
				{
					// holding index in den r.Index buffern verteilen u. illegalen Indizies überspringen
					// retBuffer, fValues
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];	// die letzten 16 Bits
					curRetBuf += 4;
					fValue = BitConverter.ToSingle(tempBuf, 0);
				}
				// eintragen
				for (j = 0; j < r.Length; j++)
				{
					// Every item with this Index gets the value, so duplicate Index entries all
					// receive it. Items beyond the length of fValues are skipped.
					if (iIndex == r[j].Index && j < fValues.Length)
					{
						fValues[j] = fValue;
					}
				}
			}
		}

		/// <summary>
		/// Encodes up to noValues floats into sendBuffer from byte 0, high byte first. BYTE, UINT16
		/// and INT16 go through Convert, which rounds to the nearest integer (halves to even) and
		/// throws OverflowException when the value is out of range. Format 2 writes the float with
		/// its two words swapped, and format 3 writes a big-endian float.
		/// </summary>
		private void CopyValuesToBytes(short iFormat, byte noDec, ref byte[] sendBuffer,
										short maxBytes, float[] fValues, short noValues)
		{
			byte[] tempBuf = new byte[4];
			short sendBytes;
			short noSendeWerte = noValues;
			short i;
			short sendBufPos;
			byte b8;		// 8bit: Werte zwischen 0 .. 255
			short b16;	// 16bit: Werte zwischen -32768 .. 32767
			ushort u16;	// 16bit: Werte zwischen 0 .. 65535

			if (iFormat == (short)DATATYPE.MBus.BYTE)		// byte
			{
				sendBytes = noValues;
				if (sendBytes > maxBytes)
					noSendeWerte = sendBytes;
			}
			else if (iFormat == (short)DATATYPE.MBus.INT16 || iFormat == (short)DATATYPE.MBus.UINT16)		// 16 bit
			{
				sendBytes = (short)(noValues * 2);
				if (sendBytes > maxBytes)
					noSendeWerte = (short)(maxBytes / 2);
			}
			else // 32 bit
			{
				sendBytes = (short)(noValues * 4);
				if (sendBytes > maxBytes)
					noSendeWerte = (short)(maxBytes / 4);
			}

			i = 0;
			sendBufPos = 0;
			for (; i < noSendeWerte; i++)
			{
				if (iFormat == (short)DATATYPE.MBus.INT16 && noDec > 0)		// Word
				{
					float power = (float)System.Math.Pow(10, noDec);
					// The scaling writes back into the caller's array: INT16 with NoDec 1 turns
					// 12.34 into 123.4, which is sent as 123 (0x00 0x7B).
					fValues[i] *= power;
				}
				if (iFormat == (short)DATATYPE.MBus.BYTE)		// byte
				{
					b8 = Convert.ToByte(fValues[i]);
					sendBuffer[sendBufPos++] = b8;
					continue;
				}
				else if (iFormat == (short)DATATYPE.MBus.UINT16)		// UInt16
				{
					u16 = Convert.ToUInt16(fValues[i]);
					tempBuf = BitConverter.GetBytes(u16);
					sendBuffer[sendBufPos++] = tempBuf[1];
					sendBuffer[sendBufPos++] = tempBuf[0];
					continue;
				}
				else if (iFormat == 2)		// reverse word order
				{
					tempBuf = BitConverter.GetBytes(fValues[i]);
					sendBuffer[sendBufPos++] = tempBuf[1];
					sendBuffer[sendBufPos++] = tempBuf[0];
					sendBuffer[sendBufPos++] = tempBuf[3];
					sendBuffer[sendBufPos++] = tempBuf[2];
					continue;
				}
				else if (iFormat != 3)		// Word
				{
					b16 = Convert.ToInt16(fValues[i]);
					tempBuf = BitConverter.GetBytes(b16);
					sendBuffer[sendBufPos++] = tempBuf[1];
					sendBuffer[sendBufPos++] = tempBuf[0];
					continue;
				}
				// Rest bleibt als Float
				tempBuf = BitConverter.GetBytes(fValues[i]);
				sendBuffer[sendBufPos++] = tempBuf[3];
				sendBuffer[sendBufPos++] = tempBuf[2];
				sendBuffer[sendBufPos++] = tempBuf[1];
				sendBuffer[sendBufPos++] = tempBuf[0];
			}
		}

		/// <summary>
		/// Sends the same index-addressed request as BlockRead, with the header built inside the
		/// try block. Results go through the object-based index decoder, so values arrive as boxed
		/// floats, and bit results are boxed ints 0 or 1.
		/// </summary>
		public long BlockReadNew(READWRITE[] r, ref object[] retValues, short noValues, bool bNoBitMask)
		{
			long retValue = 0;
			byte[] retBuffer;
			byte[] sendBuffer = new byte[11];
			short maxLen;
			short anzWerte = 0;
			byte noBytes = 0;
			int i;

			for (i = 0; i < r.Length; i++)
			{
				anzWerte += r[i].noWords;
			}

			if (anzWerte <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			try
			{
				int sendBufPos = 0;
				byte[] u32 = BitConverter.GetBytes(r[0].Datentyp);
				short iMaxReg;		// higest register number to read
				short iMinReg;		// lowest register number to read
				m_CommActiveCount++;
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				u32 = BitConverter.GetBytes(r[0].IdentNo);
				sendBuffer[sendBufPos++] = u32[3];
				sendBuffer[sendBufPos++] = u32[2];
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];
				ushort MaxWordIndex = 65535;
				ushort MaxRecvWordIndex = 0;
				ushort MaxFloatIndex = 65535;
				ushort MaxRecvFloatIndex = 0;
				for (int j = 0; j < r.Length; j++)
				{
					if (r[j].Index > MaxRecvWordIndex)
						MaxRecvWordIndex = r[j].Index;
					if (r[j].Index < MaxWordIndex)
						MaxWordIndex = r[j].Index;
					if (r[j].iFormat == 3)		// float
					{
						if (r[j].Index > MaxRecvFloatIndex)
							MaxRecvFloatIndex = r[j].Index;
						if (r[j].Index < MaxFloatIndex)
							MaxFloatIndex = r[j].Index;
					}
				}
				if (MaxFloatIndex == 65535)		// all 16bit
				{
					iMaxReg = (short)(MaxRecvWordIndex - MaxWordIndex + 1);
				}
				else if (MaxFloatIndex == MaxWordIndex)	// all floats
				{
					iMaxReg = (short)((MaxRecvWordIndex - MaxWordIndex + 1) * 2);
				}
				else
				{
					iMaxReg = (short)(MaxFloatIndex - MaxWordIndex);	// regLen für floats vorerst abziehen (kommt gleich wieder dazu)
					iMaxReg += (short)((MaxRecvFloatIndex - MaxFloatIndex + 1) * 2);
				}

				u32 = BitConverter.GetBytes(MaxWordIndex);				// start index for recv words
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];
				iMinReg = (short)(MaxRecvWordIndex - MaxWordIndex + 1);
				if (iMinReg <= 0)
					iMinReg = 1;

				u32 = BitConverter.GetBytes((ushort)iMinReg);
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				maxLen = (short)(iMinReg * 2 + 100);
				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}

				retValue = dll_mbus_BlockReadWrite(m_Hline, r[0].addr, r[0].rFunc, 1, iMaxReg, 1, 5, maxLen,
					ref retBuffer[0], ref noBytes, sendBuffer);

				if (retValue == 0)
				{
					CopyToValuesNew(r, MaxWordIndex, MaxRecvWordIndex, retBuffer, ref retValues);
					for (i = 0; i < (short)r.Length && i < retValues.Length; i++)
					{
						if (r[i].Bit > 0 && !bNoBitMask)
						{
							retValues[i] = GetBitValue(retValues[i], r[i].Bit);
						}
					}
				}

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Sends the same block write as BlockWrite for an object value, encoded with
		/// CopyValuesToBytesNew into the same 4 value bytes. For a bit write, the current word is
		/// read through BlockReadNew with masking off before that one bit is merged.
		/// </summary>
		public long BlockWriteNew(READWRITE w, object fValue)
		{
			long retValue = 0;
			byte[] retBuffer;
			byte[] sendBuffer = new byte[15];
			short maxLen;
			short anzWerte = 0;
			byte noBytes = 0;

			anzWerte += w.noWords;

			if (anzWerte <= 0)
			{
				return 65537;
			}

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			// reading all bits
			if (w.Bit > 0)
			{
				object[] retValues = new object[1];
				READWRITE[] rw = new READWRITE[1];

				rw[0] = w;
				retValue = BlockReadNew(rw, ref retValues, 1, true);
				if (retValue != 0)
				{
					return retValue;
				}
				ushort iValue = Convert.ToUInt16(retValues[0]);
				ushort bValue = (ushort)((ushort)(1) << (w.Bit-1));
				bValue = (ushort)(65535 - bValue);
				iValue &= bValue;
				bValue = (Convert.ToSingle(fValue) > 0 ) ? (ushort)1 : (ushort)0;
				bValue <<= (w.Bit - 1);
				// The signed case is chosen from the low four bits of iFormat, the data-type part
				// of the new format codes. An INT16 result is passed on as short, and any other as
				// float.
				fValue = ((w.iFormat & 0x0F) == (int)DATATYPE.NEW.INT16) ? (short)(iValue | bValue) : (float)(iValue | bValue);
			}

			try
			{
				int sendBufPos = 0;
				byte[] u32 = BitConverter.GetBytes(w.Datentyp);

				m_CommActiveCount++;
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				u32 = BitConverter.GetBytes(w.IdentNo);
				sendBuffer[sendBufPos++] = u32[3];
				sendBuffer[sendBufPos++] = u32[2];
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];
				// As in BlockWrite, only an iFormat of exactly 3 sends two registers.
				short iSendReg = (w.iFormat == 3) ? (short)2 : (short)1;

				u32 = BitConverter.GetBytes(w.Index);			// start index for send words
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				anzWerte = iSendReg;
				if (anzWerte <= 0)
					anzWerte = 1;

				u32 = BitConverter.GetBytes((ushort)1);
				sendBuffer[sendBufPos++] = u32[1];
				sendBuffer[sendBufPos++] = u32[0];

				maxLen = (short)(anzWerte * 2 + 100);
				retBuffer = new byte[maxLen];

				if (maxLen > 256)
				{
					maxLen = 256;
				}


				object[] sendValue = new object[1];
				byte[] byValues = new byte[4];
				sendValue[0] = fValue;
				CopyValuesToBytesNew(w.iFormat, w.NoDec, ref byValues, 4, sendValue, 1);

				for (int i = 0; i < 4; i++)
				{
					sendBuffer[sendBufPos++] = byValues[i];
				}

				retValue = dll_mbus_BlockReadWrite(m_Hline, w.addr, w.rFunc, 1, 1, 1, (short)(5 + iSendReg), maxLen,
					ref retBuffer[0], ref noBytes, sendBuffer);
				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Writes through the plain register request like WriteData, but takes an object: either a
		/// single value, or an object[] whose elements are all encoded in order with w.iFormat and
		/// w.NoDec. w.noWords is passed unchanged as the register count. Bit writes read the
		/// register through ReadDataNew first and return its status if that read fails.
		/// </summary>
		public long WriteDataNew(READWRITE w, object fValue)
		{
			long retValue = 0;
			byte[] retBuffer = new byte[100];
			byte[] sendBuffer = new byte[100];

			object[] retValues = new object[2];
			short anzWerte = 1;

			if (m_Hline < 0)
			{
				return 65538;
			}

			if (m_Disposed)
			{
				return 65568;
			}

			if (w.Bit > 0)
			{
				object[] retValues2 = new object[1];
				retValue = ReadDataNew(w, ref retValues2, 1, true);
				if (retValue != 0)
				{
					return retValue;
				}
				// The read value is turned back into a 16-bit pattern. INT16 goes through short,
				// so -1 becomes 65535; other types go through Convert.ToUInt16.
				ushort iValue = ((w.iFormat & 0x0F) == (int)DATATYPE.NEW.INT16) ? (ushort)Convert.ToInt16(retValues2[0]) : Convert.ToUInt16(retValues2[0]);
				ushort bValue = (ushort)((ushort)(1) << (w.Bit-1));
				bValue = (ushort)(65535 - bValue);
				iValue &= bValue;
				bValue = (Convert.ToSingle(fValue) > 0 ) ? (ushort)1 : (ushort)0;
				bValue <<= (w.Bit - 1);
				fValue = ((w.iFormat & 0x0F) == (int)DATATYPE.NEW.INT16) ? (short)(iValue | bValue) : (float)(iValue | bValue);
			}
			else if (w.wFunc == 5)		// coil, only bool
			{
				// Convert.ToSingle is applied to the object first, so any convertible numeric type
				// can select the coil state.
				if (Convert.ToSingle(fValue) > 0)
					fValue = 255;
				else
					fValue = 0;
			}

			try
			{
				m_CommActiveCount++;

				// A single value fills slot 0 and one value is encoded. An object[] replaces the
				// array, and its length becomes the number of values encoded.
				if (fValue.GetType() != typeof(object[]))
				{
					retValues[0] = fValue;
				}
				else
				{
					retValues = (object[])fValue;
					anzWerte = (short)retValues.Length;
				}
				CopyValuesToBytesNew(w.iFormat, w.NoDec, ref sendBuffer, 100, retValues, anzWerte);

				retValue = dll_mbus_ReadWrite(m_Hline, w.addr, w.wFunc, w.memAddr, w.noWords,
					100, ref retBuffer[0], sendBuffer);

				DecrementCommActiveCount();
			}
			catch (Exception e)
			{
				DecrementCommActiveCount();
				throw new Exception(e.Message, e.InnerException);
			}

			return retValue;
		}

		/// <summary>
		/// Decodes each item from its part of a reply that began at usMinMemAddr. Its data starts 2
		/// × (memAddr − usMinMemAddr) bytes after byte 3 and is noWords × 2 bytes long. The part is
		/// placed behind a copy of the first three reply bytes, so the single-value decoder reads
		/// it from byte 3 as usual. With a start of 100, an item at 102 with 2 words is read from
		/// reply bytes 7 to 10.
		/// </summary>
		private void CopyToValuesNew(READWRITE[] r, byte[] retBuffer, ref object[] fValues,
									short noBytes, short maxAnzWerte, ushort usMinMemAddr)
		{
			byte[] tempBuf;
			byte[] noDec = new byte[1];

			object[] values = new object[1];

			for (int j = 0; j < r.Length; j++)
			{
				// register are 'words' = small 16 bit
				short tempBufSize = (short)(r[j].noWords * 2);
				noDec[0] = r[j].NoDec;
				tempBuf = new byte[tempBufSize + 3];

				if (r[j].memAddr - usMinMemAddr + tempBufSize <= noBytes)
				{
					int iRetBufPos = (2*(r[j].memAddr - usMinMemAddr) + 3);

					// from retBuffer only the data for THIS REGISTER has to be copied to tempBuf
					tempBuf[0] = retBuffer[0];
					tempBuf[1] = retBuffer[1];
					tempBuf[2] = retBuffer[2];
					values = new object[1];
					for (int dataPos = 3; dataPos < (tempBufSize + 3) && iRetBufPos < retBuffer.Length; dataPos++, iRetBufPos++)
					{
						tempBuf[dataPos] = retBuffer[iRetBufPos];
					}
					// Giving the item's byte length with a limit of 1 decodes exactly one value
					// for this item.
					CopyToValuesNew(r[j].iFormat, noDec, tempBuf, ref values, tempBufSize, 1);
					fValues[j] = values[0];
				}
			}
		}

		/// <summary>
		/// Decodes one value from byte 3 of retBuffer. The low four bits of iFormat give the data
		/// type, and the branches follow the order of DATATYPE.NEW: below INT16 one byte, below
		/// INT32 two, below DOUBLE four, otherwise eight. The bits above give the byte order, and
		/// tempBuf is built little-endian for BitConverter.
		/// </summary>
		private void CopyToValuesNew(short iFormat, byte[] noDec, byte[] retBuffer, ref object[] fValues,
									short noBytes, short maxAnzWerte)
		{
			byte[] tempBuf = new byte[8];
			short i16;
			ushort u16;
			int i32;
			uint u32;
			long i64;
			ulong u64;
			short noWerte;
			short curRetBufPos;
			int dataType = iFormat & 0x0F;
			int bitMask = iFormat & 0xFFF0;

			curRetBufPos = 3;
			if (dataType < (int)DATATYPE.NEW.INT16)					// BYTE, SBYTE
			{
				noWerte = noBytes;
				tempBuf[0] = retBuffer[curRetBufPos++];
			}
			else if (dataType < (int)DATATYPE.NEW.INT32)			// 16 bit
			{
				noWerte = (short)(noBytes / 2);

				// A byte-order value of 0 reads the word high byte first; any other value takes
				// the two bytes in the order they arrive.
				if (bitMask == 0)			// big endian : standard
				{
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
				}
				else
				{
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
				}
			}
			else if (dataType < (int)DATATYPE.NEW.DOUBLE)			// 32 bit
			{
				noWerte = (short)(noBytes / 4);

				// For 32- and 64-bit values, 0 is big-endian and 16 takes the bytes as they
				// arrive. 32 swaps the bytes inside each word but keeps the word order, and 64
				// reverses the word order but keeps the bytes in each word: 1.0f arrives as 0x80
				// 0x3F 0x00 0x00 under 32 and as 0x00 0x00 0x3F 0x80 under 64. Any other value
				// leaves tempBuf zero, which decodes as 0.
				if (bitMask == 0)		// big endian : standard
				{
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
				}
				else if (bitMask == 16)	// bigendian WordBits
				{
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
				}
				else if (bitMask == 32)	// bigendian WordWord
				{
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
				}
				else if (bitMask == 64)	// big endian ByteWordBytes
				{
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
				}
			}
			else			// 64 bit
			{
				noWerte = (short)(noBytes / 8);

				if (bitMask == 0)		// big endian : standard
				{
					tempBuf[7] = retBuffer[curRetBufPos++];
					tempBuf[6] = retBuffer[curRetBufPos++];
					tempBuf[5] = retBuffer[curRetBufPos++];
					tempBuf[4] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
				}
				else if (bitMask == 16)	// big endian WordBit
				{
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[4] = retBuffer[curRetBufPos++];
					tempBuf[5] = retBuffer[curRetBufPos++];
					tempBuf[6] = retBuffer[curRetBufPos++];
					tempBuf[7] = retBuffer[curRetBufPos++];
				}
				else if (bitMask == 32)	// big endian WordWord Word Word
				{
					tempBuf[6] = retBuffer[curRetBufPos++];
					tempBuf[7] = retBuffer[curRetBufPos++];
					tempBuf[4] = retBuffer[curRetBufPos++];
					tempBuf[5] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
				}
				else if (bitMask == 64)	// big endian Byte Word Byte Word Byte Wrd Byte Word
				{
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[5] = retBuffer[curRetBufPos++];
					tempBuf[4] = retBuffer[curRetBufPos++];
					tempBuf[7] = retBuffer[curRetBufPos++];
					tempBuf[6] = retBuffer[curRetBufPos++];
				}
			}

			// The item-wise overload passes 1 here; ReadDataNew passes its noValues.
			if (noWerte > maxAnzWerte)
				noWerte = maxAnzWerte;

			for (short i = 0; i < noWerte; i++)
			{
				if (dataType == (int)DATATYPE.NEW.BYTE)		// byte
				{
					fValues[i] = (byte)tempBuf[0];
				}
				else if (dataType == (int)DATATYPE.NEW.SBYTE)		// sbyte
				{
					fValues[i] = (sbyte)tempBuf[0];
				}
				else if (dataType == (int)DATATYPE.NEW.UINT16)	// UInt16
				{
					u16 = BitConverter.ToUInt16(tempBuf, 0);
					fValues[i] = u16;
				}
				else if (dataType == (int)DATATYPE.NEW.INT32)			// 32 bit
				{
					i32 = BitConverter.ToInt32(tempBuf, 0);
					fValues[i] = i32;
				}
				else if (dataType == (int)DATATYPE.NEW.UINT32)
				{
					u32 = BitConverter.ToUInt32(tempBuf, 0);
					fValues[i] = u32;
				}
				else if (dataType == (int)DATATYPE.NEW.FLOAT)
				{
					fValues[i] = System.BitConverter.ToSingle(tempBuf, 0);
				}
				else if (dataType == (int)DATATYPE.NEW.DOUBLE)
				{
					fValues[i] = System.BitConverter.ToDouble(tempBuf, 0);
				}
				else if (dataType == (int)DATATYPE.NEW.INT64)
				{
					i64 = BitConverter.ToInt64(tempBuf, 0);
					fValues[i] = i64;
				}
				else if (dataType == (int)DATATYPE.NEW.UINT64)
				{
					u64 = BitConverter.ToUInt64(tempBuf, 0);
					fValues[i] = u64;
				}
				else		// Int16
				{
					i16 = BitConverter.ToInt16(tempBuf, 0);
					fValues[i] = i16;
				}
				if (noDec[i] > 0)
				{
					// Scaling applies to the integer types between SBYTE and FLOAT and to those
					// above DOUBLE. It goes through float, so the result is a boxed float, and
					// integers wider than 24 bits lose precision: a raw 1234 with NoDec 2 gives
					// 12.34f.
					if ((dataType > (int)DATATYPE.NEW.SBYTE && dataType < (int)DATATYPE.NEW.FLOAT) ||
						dataType > (int)DATATYPE.NEW.DOUBLE)	// Word
					{
						float dv = (float)System.Math.Pow(10, noDec[i]);
						float x = (float)Opc.Convert.ChangeType(fValues[i], typeof(float));
						fValues[i] = x / dv;
					}
				}
			}
		}

		/// <summary>
		/// Walks the indexes the same way as the float index overload and stores each value as a
		/// boxed float.
		/// </summary>
		private void CopyToValuesNew(READWRITE[] r, ushort StartIndex, ushort LastIndex, byte[] retBuffer,
									ref object[] fValues)
		{
			byte[] tempBuf = new byte[4];
			short i16;
			ushort u16;
			int anzRetBytes = retBuffer[2];
			short format = (short)DATATYPE.MBus.INT16;
			float fValue = 0;
			short curRetBufPos = 3;
			short curRetBuf = 0;
			int j;

			for (ushort iIndex = StartIndex; iIndex <= LastIndex && curRetBuf < anzRetBytes; iIndex++)
			{
				fValue = 0;
				for (j = 0; j < r.Length; j++)
				{
					if (r[j].Index == iIndex)
					{
						format = r[j].iFormat;
						break;
					}
				}
				if (format != 3)	// 16 bit
				{
					// wert im r.Index enthalten
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];
					curRetBuf += 2;

					if (format == (short)DATATYPE.MBus.INT16)	// Word
					{
						i16 = BitConverter.ToInt16(tempBuf, 0);
						fValue = i16;
					}
					else
					{
						u16 = BitConverter.ToUInt16(tempBuf, 0);
						fValue = u16;
					}
				}
				else // 32 bit
				{
					// holding index in den r.Index buffern verteilen u. illegalen Indizies überspringen
					// retBuffer, fValues
					tempBuf[3] = retBuffer[curRetBufPos++];
					tempBuf[2] = retBuffer[curRetBufPos++];
					tempBuf[1] = retBuffer[curRetBufPos++];
					tempBuf[0] = retBuffer[curRetBufPos++];	// die letzten 16 Bits
					curRetBuf += 4;
					fValue = BitConverter.ToSingle(tempBuf, 0);
				}
				// eintragen
				for (j = 0; j < r.Length; j++)
				{
					if (iIndex == r[j].Index && j < fValues.Length)
					{
						fValues[j] = fValue;
					}
				}
			}
		}

		/// <summary>
		/// Encodes objects with the same split as the object decoder: the low four bits select the
		/// width, and the upper bits select the same byte orders, each mapping inverse to the
		/// decoder's. GetBytesFromValueObjectNew supplies little-endian bytes for the data type
		/// alone.
		/// </summary>
		private void CopyValuesToBytesNew(short iFormat, byte noDec, ref byte[] sendBuffer,
											short maxBytes, object[] fValues, short noValues)
		{
			byte[] tempBuf = new byte[8];
			short sendBytes;
			short noSendeWerte = noValues;
			short i;
			short sendBufPos;
			int dataType = iFormat & 0x0F;
			int bitMask = iFormat & 0xFFF0;

			if (dataType < (int)DATATYPE.NEW.INT16)			// BYTE, SBYTE
			{
				sendBytes = noValues;
				if (sendBytes > maxBytes)
					noSendeWerte = sendBytes;
			}
			else if (dataType < (int)DATATYPE.NEW.INT32)			// 16 bit
			{
				sendBytes = (short)(noValues * 2);
				if (sendBytes > maxBytes)
					noSendeWerte = (short)(maxBytes / 2);
			}
			else if (dataType < (int)DATATYPE.NEW.DOUBLE)			// 32 bit
			{
				sendBytes = (short)(noValues * 4);
				if (sendBytes > maxBytes)
					noSendeWerte = (short)(maxBytes / 4);
			}
			else			// 64 bit
			{
				sendBytes = (short)(noValues * 8);
				if (sendBytes > maxBytes)
					noSendeWerte = (short)(maxBytes / 8);
			}

			i = 0;
			sendBufPos = 0;
			for (; i < noSendeWerte; i++)
			{
				if (dataType > (int)DATATYPE.NEW.SBYTE && dataType < (int)DATATYPE.NEW.FLOAT &&
					noDec > 0)		// Word
				{	// multi value dataType
					float pi10 = (float)System.Math.Pow(10, noDec);
					// The product replaces the caller's element as a boxed float: INT16 with NoDec
					// 1 turns 12.34 into 123.4, which is then converted to 123 and sent as 0x00
					// 0x7B.
					fValues[i] = Convert.ToSingle(fValues[i]) * pi10;
				}
				tempBuf = GetBytesFromValueObjectNew(fValues[i], dataType);

				if (dataType < (int)DATATYPE.NEW.INT16)	// one byte value
				{
					sendBuffer[sendBufPos++] = tempBuf[0];
				}
				else if (dataType < (int)DATATYPE.NEW.INT32)	// two byte value
				{
					if (bitMask == 0)	// bigendian
					{
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[0];
					}
					else				// big endian
					{
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[1];
					}
				}
				else if (dataType < (int)DATATYPE.NEW.DOUBLE)	// 32 bit
				{
					if (bitMask == 0)	// bigendian
					{
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[0];
					}
					else if (bitMask == 16)	// big endian WordBits
					{
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[3];
					}
					else if (bitMask == 32)	// big endian WordWord
					{
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[1];
					}
					else if (bitMask == 64)	// big endian BytWordBytes
					{
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[2];
					}
				}
				else			// 64 bit
				{
					if (bitMask == 0)
					{
						sendBuffer[sendBufPos++] = tempBuf[7];
						sendBuffer[sendBufPos++] = tempBuf[6];
						sendBuffer[sendBufPos++] = tempBuf[5];
						sendBuffer[sendBufPos++] = tempBuf[4];
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[0];
					}
					else if (bitMask == 16)	// big endian WordBits
					{
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[4];
						sendBuffer[sendBufPos++] = tempBuf[5];
						sendBuffer[sendBufPos++] = tempBuf[6];
						sendBuffer[sendBufPos++] = tempBuf[7];
					}
					else if (bitMask == 32)	// big endian WordWord Word Word
					{
						sendBuffer[sendBufPos++] = tempBuf[6];
						sendBuffer[sendBufPos++] = tempBuf[7];
						sendBuffer[sendBufPos++] = tempBuf[4];
						sendBuffer[sendBufPos++] = tempBuf[5];
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[1];
					}
					else if (bitMask == 64)	// big endian Byte Word Byte Word Byte Wrd Byte Word
					{
						sendBuffer[sendBufPos++] = tempBuf[1];
						sendBuffer[sendBufPos++] = tempBuf[0];
						sendBuffer[sendBufPos++] = tempBuf[3];
						sendBuffer[sendBufPos++] = tempBuf[2];
						sendBuffer[sendBufPos++] = tempBuf[5];
						sendBuffer[sendBufPos++] = tempBuf[4];
						sendBuffer[sendBufPos++] = tempBuf[7];
						sendBuffer[sendBufPos++] = tempBuf[6];
					}
				}
			}
		}

		/// <summary>
		/// Converts the value to the data type given and returns BitConverter's bytes. Values out
		/// of range are clamped to the type's limits: 300 for BYTE gives 255, -5 gives 0, and 40000
		/// for INT16 gives 32767. BYTE and SBYTE are returned as 2-byte shorts, of which callers
		/// use the first byte. An unknown type code throws a plain Exception.
		/// </summary>
		private byte[] GetBytesFromValueObjectNew(object value, int iFormat)
		{
			double tempExceptionValue = 0;
			byte[] tempBuf = new byte[1];
			tempBuf[0] = 0;
			try
			{
				// The value is first converted to double. Anything that cannot become a double
				// fails here with its own message, and the double decides the direction of
				// clamping in the overflow handlers below.
				tempExceptionValue = Convert.ToDouble(value);
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}

			if (iFormat == (int)DATATYPE.NEW.BYTE)		// byte 0 to 255
			{
				try
				{
					byte b8 = Convert.ToByte(value);
					// Widened to short so the returned array always has at least two bytes. The
					// low byte comes first on a little-endian host.
					tempBuf = BitConverter.GetBytes((short)b8);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > byte.MaxValue)
						tempBuf = BitConverter.GetBytes(unchecked((short)byte.MaxValue));
					else
						tempBuf = BitConverter.GetBytes((short)(0));
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.SBYTE)		// sbyte -128 to 127
			{
				try
				{
					sbyte sb8 = Convert.ToSByte(value);
					tempBuf = BitConverter.GetBytes((Int16)sb8);
				}
				catch (OverflowException)
				{
					// -200 clamps to -128, whose first byte 0x80 is the sbyte pattern the caller
					// sends.
					if (tempExceptionValue > sbyte.MaxValue)
						tempBuf = BitConverter.GetBytes(unchecked((Int16)sbyte.MaxValue));
					else
						tempBuf = BitConverter.GetBytes(unchecked((Int16)sbyte.MinValue));
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.INT16)		// Int16: -32768 to 32767
			{
				try
				{
					Int16 s16 = Convert.ToInt16(value);
					tempBuf = BitConverter.GetBytes(s16);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > Int16.MaxValue)
						tempBuf = BitConverter.GetBytes(unchecked((Int16)Int16.MaxValue));
					else
						tempBuf = BitConverter.GetBytes(unchecked((Int16)Int16.MinValue));
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.UINT16)	// UInt16: 0 to 65535
			{
				try
				{
					UInt16 u16 = Convert.ToUInt16(value);
					tempBuf = BitConverter.GetBytes(u16);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > UInt16.MaxValue)
						tempBuf = BitConverter.GetBytes(UInt16.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(UInt16.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.INT32)		// Int32
			{
				try
				{
					Int32 b32 = Convert.ToInt32(value);
					tempBuf = BitConverter.GetBytes(b32);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > Int32.MaxValue)
						tempBuf = BitConverter.GetBytes(Int32.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(Int32.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.UINT32)
			{
				try
				{
					UInt32 u32 = Convert.ToUInt32(value);
					tempBuf = BitConverter.GetBytes(u32);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > UInt32.MaxValue)
						tempBuf = BitConverter.GetBytes(UInt32.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(UInt32.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.FLOAT)
			{
				try
				{
					float f32 = Convert.ToSingle(value);
					tempBuf = BitConverter.GetBytes(f32);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > float.MaxValue)
						tempBuf = BitConverter.GetBytes(Single.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(Single.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.DOUBLE)
			{
				try
				{
					double d64 = Convert.ToDouble(value);
					tempBuf = BitConverter.GetBytes(d64);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > double.MaxValue)
						tempBuf = BitConverter.GetBytes(Double.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(Double.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.INT64)
			{
				try
				{
					Int64 i64 = Convert.ToInt64(value);
					tempBuf = BitConverter.GetBytes(i64);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > long.MaxValue)
						tempBuf = BitConverter.GetBytes(long.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(long.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else if (iFormat == (int)DATATYPE.NEW.UINT64)
			{
				try
				{
					UInt64 u64 = Convert.ToUInt64(value);
					tempBuf = BitConverter.GetBytes(u64);
				}
				catch (OverflowException)
				{
					if (tempExceptionValue > UInt64.MaxValue)
						tempBuf = BitConverter.GetBytes(ulong.MaxValue);
					else
						tempBuf = BitConverter.GetBytes(ulong.MinValue);
				}
				catch (FormatException)
				{
					throw new Exception(string.Format("The {0} value {1} is not in a recognizable format.",
						value.GetType().Name, value));
				}
				catch (InvalidCastException)
				{
					throw new Exception(string.Format("No conversion to a Byte exists for the {0} value {1}.",
						value.GetType().Name, value));
				}
			}
			else
			{
				// The type code must match exactly. CopyValuesToBytesNew passes only the low four
				// bits of iFormat, so the byte-order bits never reach this comparison.
				throw new Exception(string.Format("Undefined modbus format {0} required.", iFormat));
			}
			return tempBuf;
		}

		/// <summary>
		/// Lowers the counter but never below 0. While m_Disposed is true it also resets the
		/// counter to 0, whatever its value was.
		/// </summary>
		private void DecrementCommActiveCount()
		{
			if (m_CommActiveCount > 0)
			{
				m_CommActiveCount--;
			}

			if (m_Disposed)
			{
				m_CommActiveCount = 0;
			}
		}
		#endregion
	}
}
