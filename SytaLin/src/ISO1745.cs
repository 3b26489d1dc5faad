/*
 * Wraps the native dch32dll.dll line driver for devices reached over a serial port or Ethernet.
 * OpenComport stores the driver's handle in m_Hline; ReadData, WriteData and the ALI directory
 * calls use that handle; CloseComport releases it. ReadData dispatches on the first request's
 * devType, code and access mode to a single-value, block, block 0 or function-block read. Each
 * read decodes native byte buffers into floats, places them by each request's pos, marks unusable
 * entries with -9999.9 and can reduce a value to one bit. WriteData picks channel and vod by the
 * same rules and writes a real value, a modified function block or a job string. All native calls
 * except dll_mpci_close are bracketed by raising m_CommActiveCount and calling
 * DecrementCommActiveCount, on the exception path too.
 */
using System;
using System.Runtime.InteropServices;

namespace SytaLin
{
	/// <summary>
	/// Holds one line's settings and its native handle; an instance drives one open line at a time,
	/// since each open overwrites m_Hline.
	/// </summary>
	[ComVisible(false)]
	public class ISO1745
	{
		/// <summary>
		/// Capacity of the real and int arrays in a function block record; the byte layout in
		/// CopyReadFbBytesToICS_FB_RB depends on these and comes to 4 + 100*4 + 2 + 100*2 = 606
		/// bytes.
		/// </summary>
		public const short ICS_FB_MAX_REAL = 100;
        public const short ICS_FB_MAX_INT = 100;
        /// <summary>
        /// Block 0 carries 7 floats after its 4 state bytes; BLOCK_NR_REAL counts the slots a pos
        /// can address, 2 state values plus those 7, so valid pos values run 0 to 8.
        /// </summary>
        public const short BLOCK_0_NR_REAL =7;	
        public const short BLOCK_NR_REAL =9;	
		
		/// <summary>
		/// Selects which array of a function block record a request's Float_Int addresses.
		/// </summary>
		public const byte IN_FLOAT_ARRAY = 0;
		public const byte IN_INT_ARRAY = 1;
		/// <summary>
		/// Access modes passed as Zugriff; in the KSX and D280 read paths any mode other than
		/// ALIFBREAD and BLOCKREAD reads each entry on its own.
		/// </summary>
		public const short SINGLEREAD = 0;
		public const short BLOCKREAD = 1;
		public const short BLOCK0READ = 2;
		public const short ALIFBREAD = 3;
		public const short PBREAD = 4;
		public const short ALIREALWRITE = 5;
		public const short ALIFBWRITE = 6;
		public const short PBWRITE = 7;
		public const short ALIDIR = 8;
		/// <summary>
		/// NO_VOD_KS, OD_KSX and OD_DIG380 are passed as the vod argument of the native reads and
		/// writes.
		/// </summary>
		public const short NO_VOD = -1;
		public const short NO_VOD_KS = -2;
		public const short OD_KSX = 0;
		public const short OD_DIG380 = 10;
		/// <summary>
		/// Channel value for devices addressed without a function block; ReadBlock0 and WriteData
		/// pass it.
		/// </summary>
		public const short KS_DEV = -1;
		/// <summary>
		/// Block types used in place of request codes 178 and 179 in function block reads and
		/// writes; WriteData brackets a KSX_KON write with code 33 writes.
		/// </summary>
		public const byte KSX_PAR = 0xc6;
		public const byte KSX_KON = 0xc7;
		/// <summary>
		/// ASCII control characters of the ISO 1745 transmission framing.
		/// </summary>
		private const byte STX = 0x02;
		private const byte ETX = 0x03;
		private const byte EOT = 0x04;
		private const byte ENQ = 0x05;
		private const byte ACK = 0x06;
		private const byte NAK = 0x15;

        /// <summary>
        /// In-memory form of a function block record, mapped to and from bytes by
        /// CopyReadFbBytesToICS_FB_RB and CopyICS_FB_RB_ToBytes. data_real and data_int must hold
        /// ICS_FB_MAX_REAL and ICS_FB_MAX_INT entries before either copy runs.
        /// </summary>
        [ComVisible(false)]
        public struct ICS_FB_RB 
        {
            public byte data_block_typ;
            public byte block_nr;
            public byte fb_typ_nr;
            /// <summary>
            /// WriteData only changes data_real entries whose pos is below this count, and data_int
            /// entries below nr_int.
            /// </summary>
            public byte  nr_real;			/*      number real data values		*/		
            public float []data_real;		/* ICS_FB_MAX_REAL real data values	*/
            public byte nr_int;			/*      number int data values		*/		
            public byte dummy;
            public short []data_int;		/* ICS_FB_MAX_INT int data values	*/
	    };
		
        /// <summary>
        /// Decoded block 0: three state bytes, the vod byte, then BLOCK_0_NR_REAL floats; data_real
        /// needs 7 entries before CopyReadBl0Bytes fills it.
        /// </summary>
        [ComVisible(false)]
	    public struct PCI_BLOCK_0 
        {
		    public byte state_1;
		    public byte state_2;
		    public byte state_3;
		    public byte vod_in;
		    public float []data_real;
	    };

		public short m_LineId;
		/// <summary>
		/// Native line handle, or -1 when no line is open; ReadData, WriteData and CloseComport
		/// return 65538 while it is negative.
		/// </summary>
		public short m_Hline;     
        /// <summary>
        /// Serial settings used by OpenComport with sPortType 0; m_Retries and m_Timeout also apply
        /// to the Ethernet open.
        /// </summary>
        public short m_Baud;    
        public short m_NoBits;   
        public short m_Retries;  
        public short m_Timeout;  
		/// <summary>
		/// Ethernet target used by OpenComport with sPortType 1.
		/// </summary>
		public string m_szIpAddress;
		public ushort m_usTcpPort;
		public bool m_bRegistryDone;
        /// <summary>
        /// While set, calls that talk to the device return 65568, and DecrementCommActiveCount
        /// resets the counter to 0.
        /// </summary>
        public bool m_Disposed;
        /// <summary>
        /// Count of native calls in progress, raised before each call and lowered afterwards, never
        /// below 0.
        /// </summary>
        public int m_CommActiveCount;

        /// <summary>
        /// Native driver entry points; callers treat a status of 0 as success, except
        /// dll_GetVersionString, whose result is used as a character count.
        /// </summary>
        [DllImport("dch32dll.dll")]
		private static extern short dll_mpci_open( short line_id, short baud, short nr_bits, short retries, short time_out, 
                                                         ref short h_line );
        [DllImport("dch32dll.dll")]
		private static extern short dll_mpci_openEthernet	(string szIPAddress, ushort usTcpPort, short retries, short time_out, short nType, ref short p_h_line);
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_mpci_close(short h_line);
        
        [DllImport("dch32dll.dll")]
		private static extern short dll_set_DTR_RTS( short line_id, short bDTR, short bRTS );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_block_0_read(short h_line, short address, short channel, ref byte p_v_bl_read, short vod );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_block_real_read(short h_line, short address, short channel, short code, ref float p_v_block_read, short vod );
		
        /// <summary>
        /// Callers pass the response buffer's size as max_length and take p_rtn_length bytes of it
        /// as the response.
        /// </summary>
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_dir(short h_line, short max_length, ref byte p_msg_in, byte [] p_msg_out, ref short p_rtn_length );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_fb_read(short h_line, short address, short channel, ref byte p_v_fb_read );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_fb_write(short h_line, short address, short channel, ref byte p_v_fb_write );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_real_read(short h_line, short address, short channel, short code, ref float p_v_real_read, short vod );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_ali_real_write(short h_line, short address, short channel, short code, float v_real_write, short vod );
		
        [DllImport("dch32dll.dll")]
		private static extern short dll_GetVersionString(ref byte retBuffer, short maxChar);
		
		public ISO1745()
		{
			m_Hline = -1;
			m_LineId = 0;
			m_Baud = 9600;
			m_NoBits = 7;
			m_Retries = 2;
			m_Timeout = 1000;
			m_szIpAddress = "000.000.000.000";
			m_usTcpPort = 5201;
			m_bRegistryDone = false;
            m_Disposed=false;
            m_CommActiveCount=0;
		}

		/// <summary>
		/// Resets m_Hline to -1 without closing the line; call CloseComport first if a line is
		/// open, since afterwards CloseComport returns 65538 for it.
		/// </summary>
		public void SetComParameter(short LineId, short Baud, short NoBits, short Retries, short TimeOut)
		{
			m_Hline = -1;
			m_LineId = LineId;
            m_Baud = Baud;
            m_NoBits = NoBits;
            m_Retries = Retries;
            m_Timeout = TimeOut;
		}

        public void SetTcpIpParameter(string szIpAddress, ushort usTcpPort)
		{
            // Leading zeros of each octet are dropped ("192.168.000.010" gives "192.168.0.10").
            string sz=String.Join(".", Array.ConvertAll(szIpAddress.Split('.'), o => o.TrimStart('0').Length > 0 ? o.TrimStart('0') : "0"));
            m_szIpAddress=sz;
			m_usTcpPort  = usTcpPort;
		}

		/// <summary>
		/// Opens the line with the stored settings: sPortType 0 uses the serial parameters, 1 uses
		/// the Ethernet address and port with connection type 1, and any other value returns 65536
		/// without a native call. On any nonzero result m_Hline goes back to -1, so later reads and
		/// writes return 65538 until a successful open.
		/// </summary>
		public long OpenComport(short sPortType)
		{
			long lRet = 0;
            if(m_Disposed) return 65568L;
            
            try
            {
                m_CommActiveCount++;
			    if(sPortType == 0)
			    {
			        lRet = dll_mpci_open(m_LineId, m_Baud, m_NoBits, m_Retries, m_Timeout, ref m_Hline);
			    }	
			    else if(sPortType == 1)
			    {
			        lRet = dll_mpci_openEthernet(m_szIpAddress, m_usTcpPort, m_Retries, m_Timeout, 1, ref m_Hline);
			    }
			    else
			    {
			        lRet = 65536;
			    }

			    if (lRet != 0)
			    {
				    m_Hline = -1;
			    }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                // Rethrows as a plain Exception carrying the caught message and the caught
                // exception's inner exception; the caught exception's own type and stack trace are
                // not kept. The other catch blocks do the same.
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRet;
		}

		/// <summary>
		/// Asks the driver for its version text, allowing at most 200 characters although the
		/// buffer holds 1024. Each returned byte becomes the char with the same code, so only
		/// single-byte text reads as written. Returns an empty string when disposed or when the
		/// driver reports a length of 0 or less.
		/// </summary>
		public string GetVersion()
		{
			short sVersionLen = 0;
			string szVersion = "";
			const int VERSION_BUFFER_SIZE	= 1024;
			byte[] byteBuffer = new byte[VERSION_BUFFER_SIZE];  // 1kByte should be enough
            if(m_Disposed) return szVersion;

            try
            {
                m_CommActiveCount++;
                sVersionLen = dll_GetVersionString(ref byteBuffer[0],200);
			    if (sVersionLen > 0)
			    {
				    char[] szBufChar = new char [sVersionLen];
                    for(int i = 0; i < sVersionLen; i++)
                    {
                        szBufChar[i]=Convert.ToChar(byteBuffer[i]);
                    }
                    szVersion = new String(szBufChar, 0, sVersionLen);
			    }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return szVersion;
		}

		/// <summary>
		/// Returns 65538 without a native call when no line is open; otherwise closes it and clears
		/// m_Hline whatever the driver returns. Unlike the other calls, it neither checks
		/// m_Disposed nor touches m_CommActiveCount.
		/// </summary>
		public long CloseComport()
		{
			long lRet = 0;
			if(m_Hline < 0) return 65538L;
			lRet = dll_mpci_close(m_Hline);
			m_Hline = -1;
			return lRet;
		}

	    /// <summary>
	    /// Builds a read request ('K', the byte 4, address, code, fbNr, fNr) as a zero-terminated
	    /// message and sends it through AliDirReadWrite, whose response replaces msg_in. msg_in
	    /// must be non-null on entry, since AliDirReadWrite returns -207 otherwise.
	    /// </summary>
	    public long ReadAliDirData(ISO1745READWRITE r, ref byte[] msg_in)
        {
            /* Read Device Data */
            byte[] msg_out = new byte[256];
            byte[] accept = null;	
            int len = 0;

            /* Build Dir TX command */
            msg_out[len++] = (byte)'K';
            msg_out[len++] = (byte)4;       /* Read */
            accept = IFCUTILS.GetBytesFromIntValue(r.addr);
            // A one-byte address gets a '0' in front, so the address field spans at least two
            // bytes.
            if (accept.Length == 1)
            {
                msg_out[len++] = (byte)'0';
                msg_out[len++] = accept[0];
            }
            else
            {
                foreach (byte akt in accept)
                {
                    msg_out[len++] = akt;
                }
            }
            accept = IFCUTILS.GetBytesFromHexValue(r.code);
            foreach (byte akt in accept)
            {
                msg_out[len++] = akt;
            }
            // Commas separate the code, the function block number and the function number.
            msg_out[len++] = (byte)',';
            accept = IFCUTILS.GetBytesFromIntValue(r.fbNr);
            foreach (byte akt in accept)
            {
                msg_out[len++] = akt;
            }
            msg_out[len++] = (byte)',';
            accept = IFCUTILS.GetBytesFromIntValue(r.fNr);
            foreach (byte akt in accept)
            {
                msg_out[len++] = akt;
            }
            msg_out[len++] = (byte)'\0';
            // The copy takes len + 1 bytes: the terminator plus one more zero byte from the unused
            // part of msg_out.
            byte[] byteTmp = new byte[len+1];
            for (int i = 0; i <= len; i++)
            {
                byteTmp[i] = msg_out[i];
            }
            return AliDirReadWrite(ref msg_in, byteTmp);
        }

        /// <summary>
        /// Sends msg_out through dll_ali_dir on the current handle and replaces msg_in with the
        /// first sRetLen bytes of a 1024-byte response buffer. The incoming msg_in is only checked
        /// for null, which returns -207; its contents are dropped.
        /// </summary>
        public long AliDirReadWrite(ref byte[] msg_in, byte[] msg_out)
		{
			short sRetLen = 0;
			byte[] bufferIn=new byte[1024];
            long lRet = 0;
            if(m_Disposed) return 65568L;
            if (msg_in == null) return -207;
            try
            {
                m_CommActiveCount++;
			    lRet = dll_ali_dir (m_Hline, (short)bufferIn.Length, ref bufferIn[0], msg_out, ref sRetLen);
				msg_in = IFCUTILS.GetBytesFromByteArray(bufferIn, sRetLen);
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRet;
		} 

		/// <summary>
		/// Dispatches on r[0].devType only, so every entry is read by the routine chosen for the
		/// first, and r needs at least one entry. devType 1 to 4: codes below 9 go to KS40 (block
		/// 0), others to D280. devType 5 and 6: a nonzero fbNr uses KSX; otherwise BLOCKREAD picks
		/// KS40 or D280 by code, and other modes use D280. devType 8 uses D280, 9 uses D380, and
		/// anything else uses KSX.
		/// </summary>
		public long ReadData(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short Zugriff, bool bNoBitMask)
		{
			long lRet = 65539;
            if(m_Hline < 0) return 65538L;
			switch(r[0].devType)
			{
				case  1:
				case  2:
				case  3:
				case  4:
			        if (r[0].code < 9)
                    {
                        lRet = ReadDataKS40(r, ref retValues, noValues, Zugriff, bNoBitMask);
                    }
                    else
                    {
                        lRet = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                    }
					break;
				case  5:
				case  6:
                    if (r[0].fbNr == 0)
                    {
                        if( Zugriff == 1)
                        {
                            // Here code 9 still selects the block 0 read, while in the devType 1
                            // to 4 branch code 9 goes to D280.
                            if (r[0].code <= 9)
                            {
                                lRet = ReadDataKS40(r, ref retValues, noValues, Zugriff, bNoBitMask);
                            }
                            else
                            {
                                lRet = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                            }
                        }
                        else
                        {
                            lRet = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        }
                    }
                    else
                    {
                        lRet = ReadDataKSX(r, ref retValues, noValues, Zugriff, bNoBitMask);
                    }
					break;
				case  8:
				    lRet = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
					break;
				case  9:
                    lRet = ReadDataD380(r, ref retValues, noValues, Zugriff, bNoBitMask);
					break;
                default:
                    lRet = ReadDataKSX(r, ref retValues, noValues, Zugriff, bNoBitMask);
					break;
			}
			return lRet;
		}

		/// <summary>
		/// ALIFBREAD reads a function block and BLOCKREAD reads a block through ReadBlock with
		/// OD_KSX. Any other mode reads each entry on its own, with the channel built from that
		/// entry's fbNr and fNr.
		/// </summary>
		private long ReadDataKSX(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short Zugriff, bool bNoBitMask)
		{
			long lRes = 65539;
			long lRet = 65539;
            if (Zugriff == ALIFBREAD)
			{
                lRes = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
			}
			else if(Zugriff == BLOCKREAD)
			{
				lRes = ReadBlock(r, ref retValues, noValues, OD_KSX, bNoBitMask);
			}
			else
			{
				short iChannel=-1;
				// The result starts at 65539 and becomes 0 on the first pass, so an empty r or a
				// noValues of 0 returns 65539. A failed entry keeps its previous retValues slot
				// and its code becomes the result, the last failure winning. retValues must be as
				// long as the entries read, since this loop doesn't check its length.
				for (short i = 0; i < noValues && i < r.Length; i++)
				{
					float tmp=0;
					if (i == 0)
					 lRet= 0;
					iChannel=(short)MAKECHANNEL((ushort)r[i].fbNr, (ushort)r[i].fNr);
					lRes = ReadSingle( r[i], ref tmp, OD_KSX, bNoBitMask, iChannel );
					if (lRes == 0)
						retValues[i]= tmp;
					else
						lRet=lRes;
				}
				lRes = lRet;
			}
			return lRes;
		}

		/// <summary>
		/// Every mode other than ALIFBREAD reads block 0 with NO_VOD_KS, so BLOCKREAD and single
		/// reads both end there.
		/// </summary>
		private long ReadDataKS40(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short Zugriff, bool bNoBitMask)
		{
            long lRes;
			lRes = 65539;

			if( Zugriff == ALIFBREAD)
            {
                lRes = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
            else
            { 
                lRes = ReadBlock0(r, ref retValues, noValues, NO_VOD_KS, bNoBitMask);
            }
			return lRes;   
		}

		/// <summary>
		/// Same flow as ReadDataKSX, but the block and per-entry reads use channel -1 and
		/// NO_VOD_KS.
		/// </summary>
		private long ReadDataD280(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short Zugriff, bool bNoBitMask)
		{
			long lRes = 65539;
			long lRet = 65539;
			if( Zugriff == ALIFBREAD)
            {
                lRes = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
			else if(Zugriff == BLOCKREAD)
			{
				short iChannel = -1;
				lRes = ReadBlockStandard(r, ref retValues, noValues, NO_VOD_KS, bNoBitMask, iChannel);
			}
			else
			{
				for (short i = 0; i < noValues && i < r.Length; i++)
				{
					if (i == 0)
						lRet = 0;
					// Entries with code 82 or 83 are skipped: no read is made, and their retValues
					// slots keep what they held.
					if (r[i].code != 82 && r[i].code != 83)
					{
                        float tmp = 0f;
                        short iChannel = -1;
                        lRes = ReadSingle(r[i], ref tmp, NO_VOD_KS, bNoBitMask, iChannel);
                        if (lRes == 0)
                            retValues[i] = tmp;
                        else
                            lRet = lRes;					
					}
				}
				lRes = lRet;
			}
			return lRes;
		}

		/// <summary>
		/// Every mode other than ALIFBREAD does a ReadBlock with OD_DIG380, the channel coming from
		/// r[0].
		/// </summary>
		private long ReadDataD380(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short Zugriff, bool bNoBitMask)
        {
            long lRes = 65539;
            if (Zugriff == ALIFBREAD)
            {
                lRes = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
            else
            {
                lRes = ReadBlock(r, ref retValues, noValues, OD_DIG380, bNoBitMask);
            }
            return lRes;
		}

		/// <summary>
		/// Reads block 0 of the device at r[0].addr into a 132-byte buffer and maps it into slots:
		/// 0 is state_1, 1 is state_2, and 2 to 8 are the 7 floats. Each entry's pos picks a slot;
		/// a pos outside 0 to 8, or a failed call, gives -9999.9. The buffer is decoded even when
		/// the call fails, but its values are then not handed out.
		/// </summary>
		private long ReadBlock0(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short vod, bool bNoBitMask)
        {
            long lRes = 65539;
            ISO1745.PCI_BLOCK_0 body;
            body = new PCI_BLOCK_0();
            // Sized 14, but only slots 0 to 8 are filled and read.
            float[] adrV_real = new float[2 * (int)BLOCK_0_NR_REAL];
            short i;
            byte[] msg_in = new byte[132];

            if (m_Disposed) return 65568L;
            body.data_real= new float[7];
            try
            {
                m_CommActiveCount++;
                lRes = dll_ali_block_0_read(m_Hline, r[0].addr, (short)KS_DEV, ref msg_in[0], vod);
                CopyReadBl0Bytes(ref body, msg_in);
                adrV_real[0] = body.state_1;
                adrV_real[1] = body.state_2;
                // Both bounds allow k 0 to 6, filling slots 2 to 8; state_3 and vod_in can't be
                // reached through pos.
                for (short k = 0; ((k + 2) < (int)BLOCK_NR_REAL) && (k < (int)BLOCK_0_NR_REAL); k++)
                {
                    adrV_real[k + 2] = body.data_real[k];
                }


                for (int k = 0; k < noValues && (k < r.Length && k < retValues.Length); k++)
                {
                    i = r[k].pos;
                    if (i >= 0 && i < (int)BLOCK_NR_REAL && lRes == 0)
                        retValues[k] = adrV_real[i];
                    else
                        retValues[k] = -9999.9f;
                    // Unless bNoBitMask is set, the bit mask reduces the value to 0 or 1. Example:
                    // a value of 6 with bitNr 2 uses mask 0x2 and gives 1.
                    if (r[k].bitNr > 0 && !bNoBitMask)
                    {
                        short retVal = (short)retValues[k];
                        short bitMask = (short)(1 << (r[k].bitNr - 1));
                        retVal = (short)(retVal & bitMask);
                        if (retVal != 0)
                            retValues[k] = 1f;
                        else
                            retValues[k] = 0f;
                    }
                }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRes;
        }

		/// <summary>
		/// Reads one real value for r.addr and r.code on the given channel and vod. retValue is set
		/// even when the call fails, to whatever the driver left in v_read, which starts at
		/// -9999.9; the callers copy it only on success.
		/// </summary>
		private long ReadSingle(ISO1745READWRITE r, ref float retValue, short vod, bool bNoBitMask, short channel)
        {
            long lRes = 65539;
            float v_read = -9999.9f;
            if (m_Disposed) return 65568L;

            try
            {
                m_CommActiveCount++;
                lRes = dll_ali_real_read(m_Hline, (short)r.addr, channel, (short)r.code, ref v_read, (short)vod);
                retValue = v_read;
                if (r.bitNr > 0 && !bNoBitMask)
                {
                    short retVal = (short)retValue;
                    short bitMask = (short)(1 << (r.bitNr - 1));
                    retVal = (short)(retVal & bitMask);
                    if (retVal != 0)
                        retValue = 1f;
                    else
                        retValue = 0f;
                }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRes;
        }

		/// <summary>
		/// Reads one block of reals with the code's low four bits cleared, so code 0x35 asks for
		/// block 0x30. Each entry gets the float at its pos (0 to 8), or -9999.9 when pos is out of
		/// range or the call failed. Uses the channel passed in; ReadDataD280 passes -1.
		/// </summary>
		private long ReadBlockStandard(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short vod, bool bNoBitMask, short channel)
        {
            long lRes = 65539;
            short i;
            // Fourteen floats are given to the driver, of which the first nine can be addressed by
            // pos.
            float[] block_read = new float[2 * (int)BLOCK_0_NR_REAL];
			
	        if (m_Disposed) return 65568L;

            try
            {
                m_CommActiveCount++;
                lRes = dll_ali_block_real_read(m_Hline, r[0].addr, channel, (short)(r[0].code & 0xf0), ref block_read[0], vod);
                for (int k = 0; k < noValues && (k < r.Length && k < retValues.Length); k++)
                {
                    i = r[k].pos;
                    if (i >= 0 && i < (int)BLOCK_NR_REAL && lRes == 0)
                        retValues[k] = block_read[i];
                    else
                        retValues[k] = -9999.9f;
                    if (r[k].bitNr > 0 && !bNoBitMask)
                    {
                        short retVal = (short)retValues[k];
                        short bitMask = (short)(1 << (r[k].bitNr - 1));
                        retVal = (short)(retVal & bitMask);
                        if (retVal != 0)
                            retValues[k] = 1f;
                        else
                            retValues[k] = 0f;
                    }
                }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRes;
        }
 
        /// <summary>
        /// Same as ReadBlockStandard, except that the channel comes from the first entry's fbNr and
        /// fNr.
        /// </summary>
        private long ReadBlock(ISO1745READWRITE[] r, ref float[] retValues, short noValues, short vod, bool bNoBitMask)
        {
            long lRes = 65539;
            short i;
            ushort channel;
            float[] block_read = new float[2 * (int)BLOCK_0_NR_REAL];

            if (m_Disposed) return 65568L;

            try
            {
                m_CommActiveCount++;
                // Example: fbNr 5 and fNr 2 give channel 0x0205.
                channel = MAKECHANNEL((ushort)r[0].fbNr, (ushort)r[0].fNr);
                lRes = dll_ali_block_real_read(m_Hline, r[0].addr, (short)channel, (short)(r[0].code & 0xf0), ref block_read[0], (short)vod);
                for (int k = 0; k < noValues && (k < r.Length && k < retValues.Length); k++)
                {
                    i = r[k].pos;

                    if (i >= 0 && i < (short)BLOCK_NR_REAL && lRes == 0)
                        retValues[k] = block_read[i];
                    else
                        retValues[k] = -9999.9f;
                    if (r[k].bitNr > 0 && !bNoBitMask)
                    {
                        short retVal = (short)retValues[k];
                        short bitMask = (short)(1 << (r[k].bitNr - 1));
                        retVal = (short)(retVal & bitMask);
                        if (retVal != 0)
                            retValues[k] = 1f;
                        else
                            retValues[k] = 0f;
                    }
                }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRes;
        }

		/// <summary>
		/// Reads a whole function block record for r[0]'s address and channel. The block type comes
		/// from r[0].code: 178 becomes KSX_PAR, 179 becomes KSX_KON, and any other code its low
		/// byte. Each entry gets a value from data_real or data_int, chosen by Float_Int, at pos 0
		/// to 99; other values give -9999.9. After a failed call retValues is left as it was.
		/// </summary>
		private long ReadFbBlock(ISO1745READWRITE[] r, ref float[] retValues, short noValues, bool bNoBitMask)
        {
            long lRes = 65539;
            byte blockTyp;
            short i;
            ushort channel;
            ISO1745.ICS_FB_RB body;
            body = new ISO1745.ICS_FB_RB();
            channel = MAKECHANNEL((ushort)r[0].fbNr, (ushort)r[0].fNr);
            if (m_Disposed) return 65568L;

            try
            {
                body.data_real = new float[ICS_FB_MAX_REAL];
                body.data_int = new short[ICS_FB_MAX_INT];
                if (r[0].code == 178)
                {
                    blockTyp = KSX_PAR;
                }
                else if (r[0].code == 179)
                {
                    blockTyp = KSX_KON;
                }
                else
                {
                    blockTyp = (byte)r[0].code;
                }
                body.data_block_typ = blockTyp;
                body.block_nr = 0;
                // The same buffer carries the request and receives the record: its first four
                // bytes are the block type, block number 0 and two zero bytes, and 706 bytes leave
                // room for the 606-byte record.
                byte[] msg_in = new byte[706];
                msg_in[0] = blockTyp;
                msg_in[1] = (byte)0;
                msg_in[2] = (byte)0;
                msg_in[3] = (byte)0;
                lRes = dll_ali_fb_read(m_Hline, (short)r[0].addr, (short)channel, ref msg_in[0]);
                if (lRes == 0)
                {
                    CopyReadFbBytesToICS_FB_RB(ref body, msg_in);
                    for (int k = 0; k < noValues && (k < r.Length && k < retValues.Length); k++)
                    {
                        i = r[k].pos;
                        switch (r[k].Float_Int)
                        {
                            case IN_FLOAT_ARRAY:
                                if (i >= 0 && i < (short)ICS_FB_MAX_REAL && lRes == 0)
                                    retValues[k] = body.data_real[i];
                                else
                                    retValues[k] = -9999.9f;
                                break;
                            case IN_INT_ARRAY:
                                if (i >= 0 && i < (short)ICS_FB_MAX_INT && lRes == 0)
                                    retValues[k] = body.data_int[i];
                                else
                                    retValues[k] = -9999.9f;
                                break;
                            default:
                                retValues[k] = -9999.9f;
                                break;
                        }
                        // Unlike the other reads, the bit mask applies whenever bitNr is set,
                        // whatever bNoBitMask says.
                        if (r[k].bitNr > 0)
                        {
                            short retVal = (short)retValues[k];
                            short bitMask = (short)(1 << (r[k].bitNr - 1));
                            retVal = (short)(retVal & bitMask);
                            if (retVal != 0)
                                retValues[k] = 1f;
                            else
                                retValues[k] = 0f;
                        }
                    }
                }
                DecrementCommActiveCount();
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRes;
        }

		/// <summary>
		/// Only w[0] and writeValues[0] are written. Returns 65538 with no open line, 65568 when
		/// disposed, and 65539 for an access mode other than ALIREALWRITE, ALIFBWRITE or PBWRITE.
		/// </summary>
		public long WriteData(ISO1745READWRITE[] w, float[] writeValues, short noValues, short Zugriff)
		{
			long lRet = 65539L;
			short device_typ = 0;
		    short channel = 0;
            float[] adrVvalues;
            byte blockTyp;
            ushort channelInt, maskInt;
            string szWindowsJobString;
            byte[] msg;
            byte[] msg_in;
            short retLen;
            float valInt;
            ushort val, bitVal;
            byte bitNr;
            short noDec;
            
			if(m_Hline < 0) return 65538L;
	        if (m_Disposed) return 65568L;
            try
            {
		        // Channel and vod follow ReadData's devType rules. devType 1 to 4, 8, and 5 or 6
		        // without a function block use KS_DEV with NO_VOD_KS. devType 9 uses OD_DIG380
		        // with fbNr as channel. devType 5 or 6 with a function block, and all other types,
		        // use OD_KSX with MAKECHANNEL.
		        switch( w[0].devType )
		        {
			        case 1:
			        case 2:
			        case 3:
			        case 4:
			        case 8:
				        channel = ISO1745.KS_DEV;
				        device_typ = ISO1745.NO_VOD_KS;
				        break;
			        case 5:
			        case 6:
                        if (w[0].fbNr == 0)
                        {
                            channel = ISO1745.KS_DEV;
                            device_typ = ISO1745.NO_VOD_KS;
                        }
                        else
                        {
                            device_typ = ISO1745.OD_KSX;
                            channel = (short)MAKECHANNEL((ushort)w[0].fbNr, (ushort)w[0].fNr);
                        }
				        break;
			        case 9:
                        device_typ = ISO1745.OD_DIG380;
                        channel = (short)w[0].fbNr;		
				        break;
			        default:
                        device_typ = ISO1745.OD_KSX;
                        channel = (short)MAKECHANNEL((ushort)w[0].fbNr, (ushort)w[0].fNr);
				        break;
		        } 

                if (Zugriff == ISO1745.ALIREALWRITE)
                {
                    valInt = writeValues[0];
                    // For a single bit, the current word is read unmasked; the bit is cleared,
                    // then set again if writeValues[0] is above 0. Example: current value 5, bitNr
                    // 1, value 0: 5 & 0xFFFE gives 4, which is written; with value 1 the result is
                    // 5 again.
                    if (w[0].bitNr > 0)
                    {
                        adrVvalues = new float[1];
                        lRet = ReadData(w, ref adrVvalues, 1, ISO1745.SINGLEREAD, true);

                        if (lRet != 0) return lRet;
			            val    = (ushort)adrVvalues[0];
                        maskInt = (ushort)(1 << (w[0].bitNr - 1));
                        maskInt = (ushort)(65535 - maskInt);
    		            val   &= maskInt;
                        bitVal = (ushort)(writeValues[0] > 0?1:0);
                        bitVal <<=  w[0].bitNr - 1;
                        valInt = val | bitVal;
                    }

                    m_CommActiveCount++;
                    lRet = dll_ali_real_write(m_Hline, w[0].addr, channel, (short)w[0].code, valInt, device_typ);
                    DecrementCommActiveCount();
                    return lRet;
                }
                else if (Zugriff == ISO1745.ALIFBWRITE)
                {
                    // Read-modify-write of a function block: the current record is read into
                    // msg_in, one element is changed, and the record is written back with the same
                    // block type and channel. pos must be below the record's nr_real or nr_int,
                    // otherwise 65540 is returned and nothing is written.
                    ISO1745.ICS_FB_RB body;
                    body = new ISO1745.ICS_FB_RB();
                    body.data_real = new float[ICS_FB_MAX_REAL];
                    body.data_int = new short[ICS_FB_MAX_INT];
                    if (w[0].code == 178)
                    {
                        blockTyp = KSX_PAR;
                    }
                    else if (w[0].code == 179)
                    {
                        blockTyp = KSX_KON;
                    }
                    else
                    {
                        blockTyp = (byte)w[0].code;
                    }
                    body.data_block_typ = blockTyp;
                    body.block_nr = 0;
                    msg_in = new byte[706];
                    msg_in[0] = blockTyp;
                    msg_in[1] = (byte)0;
                    msg_in[2] = (byte)0;
                    msg_in[3] = (byte)0;
                    m_CommActiveCount++;
                    lRet = dll_ali_fb_read(m_Hline, (short)w[0].addr, (short)channel, ref msg_in[0]);
                    DecrementCommActiveCount();
                    
                    if (lRet != 0) return lRet;

                    CopyReadFbBytesToICS_FB_RB(ref body, msg_in);
                    if (w[0].Float_Int == ISO1745.IN_FLOAT_ARRAY && w[0].pos < body.nr_real)
                    {
                        body.data_real[w[0].pos] = (float)writeValues[0];
                    }
                    else if (w[0].Float_Int == ISO1745.IN_INT_ARRAY && w[0].pos < body.nr_int)
                    {
                        body.data_int[w[0].pos] = (short)writeValues[0];
                    }
                    else
                    {
                        return 65540L;
                    }

                    // For KSX_KON blocks, code 33 on channel 0 is set to 1 before the write and
                    // back to 0 afterwards, with the reset retried once on failure and followed by
                    // a 1000 ms pause. The block write's result is returned even if the reset
                    // fails.
                    if (blockTyp == KSX_KON)
                    {
                        m_CommActiveCount++;
                        lRet = dll_ali_real_write(m_Hline, w[0].addr, 0, 33, 1, w[0].vod);
                        DecrementCommActiveCount();
                    }

                    // A failed code 33 set stops here, before the block is written.
                    if (lRet != 0)
                    {
                        return lRet;
                    }
                    CopyICS_FB_RB_ToBytes(body, ref msg_in);
                    m_CommActiveCount++;
                    lRet = dll_ali_fb_write(m_Hline, w[0].addr, channel, ref msg_in[0]);
                    DecrementCommActiveCount();

                    if (blockTyp == KSX_KON)
                    {
                        m_CommActiveCount++;
                        if (dll_ali_real_write(m_Hline, w[0].addr, 0, 33, 0, w[0].vod) != 0)//Event zuruecksetzen
                        {
                            dll_ali_real_write(m_Hline, w[0].addr, 0, 33, 0, w[0].vod);
                        }
                        DecrementCommActiveCount();
                        System.Threading.Thread.Sleep(1000);
                    }
                    return lRet;
                }
                else if (Zugriff == ISO1745.PBWRITE)
                {
                    // Sends a job string through dll_ali_dir; the response buffer's contents are
                    // not used. Entries with ReadWrite 0 return 1112 without any call. The channel
                    // field is fbNr * 100 + fNr, so fbNr 3 and fNr 12 give 312.
                    msg = new byte[256];
                    retLen = 0;
                    channelInt = (ushort)(w[0].fbNr * 100 + w[0].fNr);
                    valInt = writeValues[0];
                    bitNr = w[0].bitNr;
                    if (w[0].ReadWrite == 0) return 1112L;
                    if (w[0].bitNr > 0)
                    {
                        adrVvalues = new float[1];
                        // bitNr is cleared on the caller's entry so the read returns the whole
                        // word, and goes into the job string as 0; it is restored afterwards. If
                        // the read fails, nothing is written.
                        w[0].bitNr = 0;
                        lRet = ReadData(w, ref adrVvalues, 1, ISO1745.PBREAD, true);
                        if (lRet == 0)
                        {
                            val = (ushort)adrVvalues[0];
                            maskInt = (ushort)(1 << (bitNr - 1));
                            maskInt = (ushort)(65535 - maskInt);
                            val &= maskInt;
                            bitVal = (ushort)(writeValues[0] > 0 ? 1 : 0);
                            bitVal <<= bitNr - 1;
                            valInt = val | bitVal;
                        }
                        else
                        {
                            w[0].bitNr = bitNr;
                            return lRet;
                        }
                    }
                    else if (w[0].iFormat != 6)
                    {
                        noDec = w[0].NoDec;
                        while (noDec-- > 0)
                        {
                            valInt *= 10f;
                        }
                    }
                    // The value is formatted in fixed-point using the current culture, so its
                    // decimal separator follows the system settings.
                    szWindowsJobString =
                        "=HILSCHER;" + w[0].addr.ToString("d") + ";" +
                        "" + channelInt.ToString("d") + ";" +
                        "" + w[0].iFormat.ToString("d") + ";" +
                        "" + w[0].bitNr.ToString() + ";" +
                        "" + w[0].code.ToString("d") + ";" +
                        "" + valInt.ToString("f");
                    w[0].bitNr = bitNr;
                    msg_in = IFCUTILS.ConvertStringToByteArray(szWindowsJobString);
                    m_CommActiveCount++;
                    lRet = dll_ali_dir(m_Hline, (short)msg.Length, ref msg[0], msg_in, ref retLen);
                    DecrementCommActiveCount();
                }
            }
            catch (Exception ex)
            {
                DecrementCommActiveCount();
                throw new System.Exception(ex.Message, ex.InnerException);
            }
            return lRet;
        }

        /* Produce and ALI channel entry from FB and FB Number */
        private ushort MAKECHANNEL(ushort a, ushort b)
        {
            // Packs a function block number and a function number into a channel: the low byte of
            // a stays in bits 0 to 7, bit 8 of a moves to bit 15, the low 7 bits of b go to bits 8
            // to 14, and all other bits are dropped. Example: a 0x105 and b 3 give 0x05 | 0x8000 |
            // 0x0300 = 0x8305.
            ushort c;
            ushort aa = ((ushort)((byte)a));
            ushort bb = (ushort)((a & 0x100) << 7);
            ushort cc = (ushort)((b & 0x7f) << 8);
            c = (ushort)(aa | bb | cc);
            return c;
        }

        /// <summary>
        /// Decodes in order: bytes 0 to 3 are the three state bytes and vod, then 7 floats sit at
        /// offsets 4, 8 and so on up to 28, ending at byte 32. Floats are read with BitConverter,
        /// so in the machine's byte order.
        /// </summary>
        private void CopyReadBl0Bytes(ref ISO1745.PCI_BLOCK_0 bl0Struct, byte[] p_v_read)
        {
            int iIndex = 0;
            bl0Struct.state_1 = p_v_read[iIndex++];
            bl0Struct.state_2 = p_v_read[iIndex++];
            bl0Struct.state_3 = p_v_read[iIndex++];
            bl0Struct.vod_in = p_v_read[iIndex++];
            for (int i = 0; i < ISO1745.BLOCK_0_NR_REAL; i++)
            {
                bl0Struct.data_real[i] = System.BitConverter.ToSingle(p_v_read, iIndex);
                iIndex += 4;
            }
        }

        /// <summary>
        /// Decodes the 606-byte record: header bytes 0 to 3, 100 floats at 4 to 403, nr_int at 404,
        /// dummy at 405, then 100 shorts at 406 to 605. All 100 entries of each array are decoded,
        /// whatever nr_real and nr_int say.
        /// </summary>
        private void CopyReadFbBytesToICS_FB_RB(ref ISO1745.ICS_FB_RB fbStruct, byte[] p_v_fb_read)
        {
            int iIndex = 0;
            fbStruct.data_block_typ = p_v_fb_read[iIndex];
            iIndex++;
            fbStruct.block_nr = p_v_fb_read[iIndex];
            iIndex++;
            fbStruct.fb_typ_nr = p_v_fb_read[iIndex];
            iIndex++;
            fbStruct.nr_real = p_v_fb_read[iIndex];
            iIndex++;

            for (int i = 0; i < ISO1745.ICS_FB_MAX_REAL; i++)
            {
                fbStruct.data_real[i] = System.BitConverter.ToSingle(p_v_fb_read, iIndex);
                iIndex += 4;
            }
            fbStruct.nr_int = p_v_fb_read[iIndex];
            iIndex++;
            fbStruct.dummy = p_v_fb_read[iIndex];
            iIndex++;

            for (int i = 0; i < ISO1745.ICS_FB_MAX_INT; i++)
            {
                fbStruct.data_int[i] = System.BitConverter.ToInt16(p_v_fb_read, iIndex);
                iIndex += 2;
            }
        }

        /// <summary>
        /// Inverse of CopyReadFbBytesToICS_FB_RB, writing the same offsets into the existing
        /// buffer, which must hold at least 606 bytes; bytes past 605 keep their earlier contents.
        /// </summary>
        private void CopyICS_FB_RB_ToBytes(ISO1745.ICS_FB_RB fbStruct, ref byte[] p_v_fb_read)
        {
            int iIndex = 0;
            p_v_fb_read[iIndex] = fbStruct.data_block_typ;
            iIndex++;
            p_v_fb_read[iIndex] = fbStruct.block_nr;
            iIndex++;
            p_v_fb_read[iIndex] = fbStruct.fb_typ_nr;
            iIndex++;
            p_v_fb_read[iIndex] = fbStruct.nr_real;
            iIndex++;

            for (int i = 0; i < ISO1745.ICS_FB_MAX_REAL; i++)
            {
                byte[] byteTmp = System.BitConverter.GetBytes(fbStruct.data_real[i]);
                p_v_fb_read[iIndex++] = byteTmp[0];
                p_v_fb_read[iIndex++] = byteTmp[1];
                p_v_fb_read[iIndex++] = byteTmp[2];
                p_v_fb_read[iIndex++] = byteTmp[3];
            }
            p_v_fb_read[iIndex] = fbStruct.nr_int;
            iIndex++;
            p_v_fb_read[iIndex] = fbStruct.dummy;
            iIndex++;

            for (int i = 0; i < ISO1745.ICS_FB_MAX_INT; i++)
            {
                byte[] byteTmp = System.BitConverter.GetBytes(fbStruct.data_int[i]);
                p_v_fb_read[iIndex++] = byteTmp[0];
                p_v_fb_read[iIndex++] = byteTmp[1];
            }
        }

        /// <summary>
        /// Lowers the in-progress count without going below 0, and forces it to 0 once disposed, so
        /// calls finishing after disposal leave no count behind.
        /// </summary>
        private void DecrementCommActiveCount()
        {
            if(m_CommActiveCount>0) m_CommActiveCount--;
            if(m_Disposed) m_CommActiveCount=0;        
        }
    }	 
}
