using System;

namespace VeltaRen
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DEVICETYPE
    {
        public const Int16 ARITHMETIK = 0;
        public const Int16 KS40 = 1;
        public const Int16 KS4290 = 2;
        public const Int16 KS50 = 3;
        public const Int16 KS90 = 4;
        public const Int16 KS92 =5;   //System identifier 92 for KS9330
        public const Int16 KS94 =6;
        public const Int16 KS98 =7;
        public const Int16 D280 =8;
        public const Int16 D380 =9;   //From OPC-Server
        public const Int16 ICS90 =10;
        public const Int16 MODBUS =11;
        public const Int16 HILSCHER = 12;   //Hilscher device
        public const Int16 OPCSERVER = 13;
        public const Int16 EGATE = 14;     // Ethernet EGate communication
        public const Int16 CANBUS = 15;    // Can bus communication	
        public const Int16 KS40_1 = 16;    // New The SI (Software Interface)	
        public const Int16 KS40_1WH = 17;  // New The SI (Software Interface)	
        public const Int16 KS50_1 = 18;    // New The SI (Software Interface)	
        public const Int16 KS90_1 = 19;    // New The SI (Software Interface hex format)	
        public const Int16 KS90_1P = 20;    // New The SI (float 32 swapped, swap each 2 bytes)	
        public const Int16 KS90_1S = 21;    // New The SI (48B float - swapped each 3 bytes)		
        public const Int16 KS50_1Tcont = 22;    // New The SI (Software Interface - fixed T-transfer for each call to protocol)		
        public const Int16 TB40_1 = 23;         // New The SI (Board) (Software Interface)		
        public const Int16 Dig280_1 = 24;       // New The SI (Digital 280)	

        public const Int16 KS45 = 25;
        public const Int16 TB45 = 26;
        public const Int16 CI45 = 27;
        public const Int16 KS3000 = 28;
        public const Int16 KS3010 = 29;
        public const Int16 ISM101 = 30;  // ISM Navigator
        public const Int16 IDL100 = 31;  // IDL 
        public const Int16 e_bloxx_A1_1 = 32;
        public const Int16 e_bloxx_A4_1 = 33;
        public const Int16 e_bloxx_D1_1 = 34;
        public const Int16 e_bloxx_A6_2CF = 35;
        public const Int16 MODBUSTCPIP = 36;

        public const Int16 MODBUSPBK = 37;


        /// <summary>
        /// Each name's position must equal the value of its constant above, because GetCode returns
        /// the index.
        /// </summary>
        public static string[] Names = {   "ARITHMETIK",
                                    "KS40",
								    "KS4290",
								    "KS50",
								    "KS90",
								    "KS92",
								    "KS94",
								    "KS98",
								    "D280",
								    "D380",
								    "ICS90",
								    "MODBUS",
								    "HILSCHER",
								    "OPCSERVER",
								    "EGATE",
								    "CANBUS",
								    "KS40_1",
								    "KS40_1WH",
								    "KS50_1",
						    		"KS90_1",
								    "KS90_1P",
								    "KS90_1S",
								    "KS50_1Tcont",
								    "TB40_1",
                                    "Dig280_1",
                                    "KS45",
                                    "TB45",
                                    "CI45",
                                    "KS3000",
                                    "KS3010",
                                    "ISM101",
                                    "IDL100",
                                    "e_bloxx_A1_1",
                                    "e_bloxx_A4_1",
                                    "e_bloxx_D1_1",
                                    "e_bloxx_A6_2CF",
                                    "MODBUSTCPIP",
                                    "MODBUSPBK"                           
        };

        /// <summary>
        /// Names are compared after trimming both sides; an unknown name returns ARITHMETIK (0),
        /// the same code ARITHMETIK itself has.
        /// </summary>
        public static Int16 GetCode(string szName)
        {
            for (Int16 i = 0; i < Names.Length; i++)
            {
                if (Names[i].Trim() == szName.Trim())
                    return i;
            }
            return ARITHMETIK;
        }

    }



    /// <summary>
    /// This class has information for the ISO1745 interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ISO1745
    {
        /// <summary>
        /// Constants for KS4290B (BLI 1040F)
        /// </summary>
        public const short ICS_FB_MAX_REAL = 100;   // new in 3.

        /// <summary>
        /// Constants for KS4290B (BLI 1040F)
        /// </summary>
        public const short ICS_FB_MAX_INT = 100;    // new in 3.03

        /// <summary>
        /// Block 0 has 7 reals; together with two state values this gives the 9-value layout used
        /// by the block reads.
        /// </summary>
        public const short BLOCK_0_NR_REAL = 7;     // number of reals in Block 0
        public const short BLOCK_NR_REAL = 9;       // number of reals in Block xxx

        /// <summary>
        /// Constants in ALIDIR message.
        /// </summary>
        public const byte IN_FLOAT_ARRAY = 0;
        public const byte IN_INT_ARRAY = 1;

        /// <summary>
        /// Read and write actions.
        /// </summary>
        public const short SINGLEREAD = 0;
        public const short BLOCKREAD = 1;
        public const short BLOCK0READ = 2;
        public const short ALIFBREAD = 3;       //new in 3.03
        public const short PBREAD = 4;
        public const short ALIREALWRITE = 5;
        public const short ALIFBWRITE = 6;      //new in 3.03
        public const short PBWRITE = 7;
        public const short ALIDIR = 8;          //new in 4.00

        /// <summary>
        /// OD-related defined constants.
        /// </summary>
        public const short NO_VOD = -1;
        public const short NO_VOD_KS = -2;
        public const short OD_KSX = 0;
        public const short OD_DIG380 = 10;
        public const short KS_DEV = -1;
        public const byte KSX_PAR = 198;
        public const byte KSX_KON = 199;

        public short m_LineId;
        public short m_Hline;
        public short m_Baud;
        public short m_NoBits;
        public short m_Retries;
        public short m_Timeout;
        public string m_szIpAddress;
        public UInt16 m_usTcpPort;

        public bool m_bRegistryDone=false;

		private ISO145_IFC m_IFC;
		
		#region Constructors and destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ISO1745()
        {
            // -1 in m_Hline marks the port as closed; the read and write methods refuse to run
            // until OpenComport succeeds.
            m_Hline = -1;
            m_LineId = 0;
            m_Baud = 9600;
            m_NoBits = 7;
            m_Retries = 2;
            m_Timeout = 1000;
            m_szIpAddress = "000.000.000.000";
            m_usTcpPort = 5201;
            m_bRegistryDone = false;
        }

        #endregion Constructors and destructors

        #region API members

        /// <summary>
        /// This method sets the seial com port number (start at 0)
        /// parameters in the interface class.
        /// </summary>
        /// <param name="LineId"></param>
        public void SetComParameter(short LineId, short Baud, short NoBits, 
            short Retries, short TimeOut)
        {
            m_Hline = -1;
            // Line ids start at 0 while port names start at 1, so LineId 0 opens "COM1".
            m_LineId = (short)(LineId+1);
            m_Baud = Baud;
            m_NoBits = NoBits;
            m_Retries = Retries;
            m_Timeout = TimeOut;
            // The interface object is created anew on each call, so the last Set...Parameter call
            // decides between serial and TCP.
            m_IFC = new ISO145_IFC(true);
        }

        /// <summary>
        /// This method sets the TCP IP value in the interface class.
        /// </summary>
        /// <param name="szIpAddress"></param>
        /// <param name="usTcpPort"></param>
        public void SetTcpIpParameter(string szIpAddress, UInt16 usTcpPort)
        {
            // Leading zeros of each octet are dropped, so "192.168.001.010" is not read as octal.
            m_szIpAddress = string.Join(".", Array.ConvertAll(szIpAddress.Split('.'), s => s.TrimStart('0').PadLeft(1, '0')));
            m_usTcpPort = usTcpPort;
            m_IFC = new ISO145_IFC(false);
        }

        /// <summary>
        /// This method can open a serial com port or a tcp port.
        /// </summary>
        /// <returns>Type of port to open.</returns>
        public long OpenComport(Int16 sPortType)
        {
            long retCode = (long)ERROR_VALUES.ERR_MSG_BUCKLED;
            // Without a Set...Parameter call the interface for the port type is created here.
            if (m_IFC == null)
                m_IFC = new ISO145_IFC(sPortType == (Int16)PORTTYPES.SERIALPORT);
            if (sPortType == (Int16)PORTTYPES.SERIALPORT)
            {
                SERIALCOMMPARA serComPara;
                serComPara = new SERIALCOMMPARA();
                serComPara.portName = "COM" + m_LineId.ToString();
                serComPara.baudRate = m_Baud;
                serComPara.dataBits = m_NoBits;
                // Even parity and one stop bit are fixed; only baud rate and data bits are
                // configurable.
                serComPara.parity = System.IO.Ports.Parity.Even;
                serComPara.stopBits = System.IO.Ports.StopBits.One;
                serComPara.Retries = m_Retries;
                serComPara.TimeOut = m_Timeout;
                retCode = m_IFC.Open(serComPara);
            }
            else if (sPortType == (Int16)PORTTYPES.TCPPORT)
            {
                retCode = m_IFC.Open(m_szIpAddress, m_usTcpPort,m_Timeout);   // Open Tcp port
            }
            else
            {
                // Any port type other than serial or TCP returns this code and leaves the port
                // closed.
                retCode = 0x00010000;
            }

            // Set correct value for com handle
            if (retCode == (long)HILSCHER_ERRORCODES.NO_ERROR)
            {
                m_Hline = m_LineId;
            }
            else
            {
                m_Hline = -1;
            }

            return retCode;
        }

        /// <summary>
        /// This method can give the version of this assembly.
        /// </summary>
        /// <returns>This assembly version.</returns>
        public String GetVersion()
        {
            String aRetString = System.Reflection.Assembly.GetExecutingAssembly().GetName() + "Version: " +
            System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return aRetString;
        }

        /// <summary>
        /// This method closes if open a Comport/TcpPort connection.
        /// </summary>
        /// <returns></returns>
        public long CloseComport()
        {
            long anError = (long)HILSCHER_ERRORCODES.NO_ERROR;
            // Closing a port that was never opened returns NOT_OPEN and skips the interface call.
            if (m_Hline < 0)
                return (long)ERROR_VALUES.NOT_OPEN;
            anError = m_IFC.Close();
            m_Hline = -1;
            return anError;
        }

        /// <summary>
        /// This method performs new read and write access.
        /// </summary>
        /// <param name="msg_in"></param>
        /// <param name="msg_out"></param>
        /// <returns></returns>
        public long AliDirReadWrite(ref byte[] msg_in, byte[] msg_out)
        {
            Int32 d_nummer = 0;
            long error = 0;

            // msg_in must be allocated by the caller, because its length limits the reply.
            if (msg_in == null)
                return (long)ERROR_VALUES.NO_CHANNEL;

            error = m_IFC.AliDir(msg_out, ref msg_in, msg_in.Length, ref d_nummer);
            return error;
        }

        /// <summary>
        /// This method will read data.
        /// </summary>
        /// <param name="r">Read input parameter</param>
        /// <param name="retValues">Return read values</param>
        /// <param name="noValues">Number of values to read</param>
        /// <param name="Zugriff">1 Block read, 3 Block Read Fb</param>
        /// <param name="bNoBitMask"></param>
        /// <returns></returns>
        public long ReadData(ISO1745READWRITE[] r,
                             ref float[] retValues,
                             short noValues,
                             short Zugriff,
                             bool bNoBitMask)
        {
            long error = (long)ERROR_VALUES.READ_NOT_POSSIBLE;

            if (m_Hline < 0)
                return (long)ERROR_VALUES.NOT_OPEN;

            // Only r[0] decides the device path, so all entries in r must belong to the same
            // device; r must not be empty.
            switch (r[0].devType)
            {
                case DEVICETYPE.KS40:
                case DEVICETYPE.KS4290:
                case DEVICETYPE.KS50:
                case DEVICETYPE.KS90:
                    {
                        // For this family codes below 9 use the block-0 path and all others the
                        // D280 path; for KS92 and KS94 code 9 also takes the block path.
                        if (r[0].code < 9)
                            error = ReadDataKS40(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        else
                            error = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        break;
                    }

                case DEVICETYPE.KS92:
                case DEVICETYPE.KS94:
                    {
                        // fbNr 0 addresses the device's own values; any other number addresses a
                        // function block.
                        if (r[0].fbNr == 0)
                        {
                            if (Zugriff == BLOCKREAD)
                            {
                                if (r[0].code <= 9)
                                    error = ReadDataKS40(r, ref retValues, noValues, Zugriff, bNoBitMask);
                                else
                                    error = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                            }
                            else
                                error = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        }
                        else
                            error = ReadDataKSX(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        break;
                    }

                case DEVICETYPE.D280:
                    {
                        error = ReadDataD280(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        break;
                    }

                case DEVICETYPE.D380:
                    {
                        error = ReadDataD380(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        break;
                    }

                default:
                    {
                        error = ReadDataKSX(r, ref retValues, noValues, Zugriff, bNoBitMask);
                        break;
                    }
            }

            return error;
        }

        /// <summary>
        /// This method will read one or more parameters from a device of type KSX,
        /// within the method one of the three predefined block read methods is 
        /// called depending on the Zugriff (access) setting.
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="Zugriff">Access method.</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <returns></returns>
        private long ReadDataKSX(ISO1745READWRITE[] r, 
                                 ref float[] retValues, 
                                 short noValues, 
                                 short Zugriff, 
                                 bool bNoBitMask)
        {
            long error = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            long lastError = (long)ERROR_VALUES.READ_NOT_POSSIBLE;

            if (Zugriff == ALIFBREAD)
            {
                error = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
            else if (Zugriff == BLOCKREAD)
            {
                error = ReadBlock(r, ref retValues, noValues, OD_KSX, bNoBitMask);
            }
            else
            {
                short channel = -1;
                // The loop stops at whichever is shorter, noValues or r, so a short array never
                // causes an index error.
                for (short k = 0; (k < noValues) && (k < r.Length); k++)
                {
                    float val = 0;
                    // The result starts at OK only once the first item is read; with noValues 0
                    // the result stays READ_NOT_POSSIBLE.
                    if (k == 0)
                        lastError = (long)ERROR_VALUES.ERR_MSG_OK;

                    channel = (short)MAKECHANNEL((UInt16)r[k].fbNr, (UInt16)r[k].fNr);
                    error = ReadSingle(r[k], ref val, OD_KSX, bNoBitMask, channel);
                    // Values that were read are stored even if another item fails; the result
                    // reports the last failing item.
                    if (error == (long)ERROR_VALUES.ERR_MSG_OK)
                        retValues[k] = val;
                    else
                        lastError = error;
                }
                error = lastError;
            }
            return error;
        }
        
        /// <summary>
        /// This method will read one or more parameters from a device of type KS40.
        /// Within the method one of the three predefined block read methods is
        /// called depending on the Zugriff (access) setting.
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="Zugriff">Access method.</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <returns></returns>
        private long ReadDataKS40(ISO1745READWRITE[] r, 
                                  ref float[] retValues,
                                  short noValues, 
                                  short Zugriff, 
                                  bool bNoBitMask)
        {
            long error = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            if (Zugriff == ALIFBREAD)
            {
                error = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
            else
                error = ReadBlock0(r, ref retValues, noValues, NO_VOD_KS, bNoBitMask);
            return error;
 
        }
        
        /// <summary>
        /// This method will read one or more parameters from a device of type D280.
        /// Within the method one of the three predefined block read methods is
        /// called depending on the Zugriff (access) setting.
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="Zugriff">Access method.</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <returns></returns>
        private long ReadDataD280(ISO1745READWRITE[] r, 
                                  ref float[] retValues, 
                                  short noValues, 
                                  short Zugriff, 
                                  bool bNoBitMask)
        {
            long error = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            long lastError = (long)ERROR_VALUES.READ_NOT_POSSIBLE;

            if (Zugriff == ALIFBREAD)
            {
                error = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
            else if (Zugriff == BLOCKREAD)
            {
                short channel = -1;
                error = ReadBlockStandard(r, ref retValues, noValues, NO_VOD_KS, bNoBitMask, channel);
            }
            else
            {
                for (short k = 0; (k < noValues) && (k < r.Length); k++)
                {
                    byte code = (byte)r[k].code;
                    // The result starts at OK with the first item, also when that item is skipped.
                    if (k == 0)
                        lastError = (long)ERROR_VALUES.ERR_MSG_OK;
                    // Integer codes are skipped here and their retValues slots are left unchanged.
                    if (code != (byte)DATAACCESSROUTINES.ALIENCODEINTEGER && 
                        code != (byte)DATAACCESSROUTINES.ALIENCODEINTEGERHEX)
                    {
                        float val = 0;
                        short channel = -1;

                        error = ReadSingle(r[k], ref val, NO_VOD_KS, bNoBitMask, channel);
                        if (error == (long)ERROR_VALUES.ERR_MSG_OK)
                            retValues[k] = val;
                        else
                            lastError = error;
                    }
                }
                error = lastError;
            }
            return error;
       }
            
        /// <summary>
        /// This method will read one or more parameters from a device of type D380.
        /// Within the method one of the three predefined block read methods is
        /// called depending on the Zugriff (access) setting.
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="Zugriff">Access method.</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <returns></returns>
        private long ReadDataD380(ISO1745READWRITE[] r, 
                                  ref float[] retValues, 
                                  short noValues, 
                                  short Zugriff, 
                                  bool bNoBitMask)
        {
            long error = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            if (Zugriff == ALIFBREAD)
            {
                error = ReadFbBlock(r, ref retValues, noValues, bNoBitMask);
            }
            else
            {
                error = ReadBlock(r, ref retValues, noValues, OD_DIG380, bNoBitMask);
            }
            return error;
        }
        
        /// <summary>
        /// This method will read all parameters from block 0 (with the station state).
        /// It cannot read the Monitoring system state.
        /// </summary>
        /// <param name="r">Read input parameter</param>
        /// <param name="retValues">Return read values</param>
        /// <param name="noValues">Number of values to read</param>
        /// <param name="vod">Layout type?</param>
        /// <param name="bNoBitMask"></param>
        /// <returns></returns>
        private long ReadBlock0(ISO1745READWRITE[] r, 
                                ref float[] retValues, 
                                short noValues, 
                                short vod, 
                                bool bNoBitMask)
        {
            long erret = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            PCI_BLOCK_0 block_dat;

            block_dat = new PCI_BLOCK_0();
            block_dat.data_real = new float[BLOCK_0_NR_REAL];

            erret = m_IFC.Block_0_Read(r[0].addr, ref block_dat);
            // Copy to real block read order...
            float[] floatBlock = new float[BLOCK_NR_REAL];
            floatBlock[0] = block_dat.state_1;
            floatBlock[1] = block_dat.state_2;
            for (int i = 0; i < BLOCK_0_NR_REAL; i++)
                floatBlock[i+2] = block_dat.data_real[i];

            for (int k = 0; (k < noValues) && (k < r.Length) && (k < retValues.Length); k++)
            {
                // Get the value from the original block...(9 presets)
                short pos = r[k].pos;
                // An out-of-range pos or a failed read gives the marker value -9999.9 instead of a
                // device value.
                if (pos >= 0 && pos < BLOCK_NR_REAL && erret == (long)ERROR_VALUES.ERR_MSG_OK)
                    retValues[k] = floatBlock[pos];
                else
                    retValues[k] = -9999.9f;

                // bitNr counts from 1: bitNr 3 uses mask 0x0004, so 0x0006 gives 1 and 0x0003
                // gives 0; with bNoBitMask set the whole word is kept.
                if (r[k].bitNr > 0 && bNoBitMask == false)		// Only one bit in the value is used
                {
                    short i_val = (short)retValues[k];
                    short mask = (short)(((ushort)0x01) << (r[k].bitNr - 1));
                    i_val = (short)((ushort)i_val & mask);
                    if (i_val != 0)
                        retValues[k] = 1;
                    else
                        retValues[k] = 0;
                }
            }
            return erret;
        }

        /// <summary>
        /// This method can read a single parameter (pure one channel read).
        /// </summary>
        /// <param name="r">Read input parameter</param>
        /// <param name="retValue">Return read value</param>
        /// <param name="vod">Layout type?</param>
        /// <param name="bNoBitMask"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        private long ReadSingle(ISO1745READWRITE r, 
                                ref float retValue, 
                                short vod, 
                                bool bNoBitMask, 
                                short channel)    // channel is only used for KS40 values.
        {
            long erret = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            float val = -9999.9f;
            erret = m_IFC.RealRead(r.addr, r.fbNr, r.fNr, r.code, ref val);

            retValue = val;
            // Bit extraction is skipped when bNoBitMask is set, so read-modify-write code gets the
            // whole word.
            if (r.bitNr > 0 && bNoBitMask == false)     // Only one bit in the value is used
            {
                short i_val = (short)retValue;
                short mask = (short)(((ushort)0x01) << (r.bitNr - 1));
                i_val = (short)((ushort)i_val & mask);
                if (i_val != 0)
                    retValue = 1;
                else
                    retValue = 0;
            }
            return erret;
        }
         
        /// <summary>
        /// This method reads all variables of the original FCM block.
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="vod">Layout type?</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <param name="channel">KS40 channel number.</param>
        /// <returns></returns>
        private long ReadBlockStandard(ISO1745READWRITE[] r, 
                                       ref float[] retValues, 
                                       short noValues, 
                                       short vod, 
                                       bool bNoBitMask,
                                       short channel)    // channel is only used for KS40 values.
        {
            long erret = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            float[] blockRead;
            short pos;

            // Five extra slots beyond the 9 block values are allocated for this read; pos is still
            // limited to 0 to 8.
            blockRead = new float[BLOCK_NR_REAL+5];

            erret = m_IFC.BlockRealRead(r[0].addr, r[0].fbNr, r[0].fNr, r[0].code, ref blockRead);

            for (int k = 0; (k < noValues) && (k < r.Length) && (k < retValues.Length); k++)
            {
                // Get the value from the original block...(9 presets)
                pos = r[k].pos;
                if (pos >= 0 && pos < BLOCK_NR_REAL && erret == (long)ERROR_VALUES.ERR_MSG_OK)
                    retValues[k] = blockRead[pos];
                else
                    retValues[k] = -9999.9f;

                if (r[k].bitNr > 0 && bNoBitMask == false)		// Only one bit in the value is used
                {
                    short i_val = (short)retValues[k];
                    short mask = (short)(((ushort)0x01) << (r[k].bitNr - 1));
                    i_val = (short)((ushort)i_val & mask);
                    if (i_val != 0)
                        retValues[k] = 1;
                    else
                        retValues[k] = 0;
                }
            }
            return erret;
        }


        /// <summary>
        /// This method reads all variables of the original FCM block.
        /// Valid for old KSX only.
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="vod">Layout type?</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <returns></returns>
        private long ReadBlock(ISO1745READWRITE[] r, 
                               ref float[] retValues, 
                               short noValues, 
                               short vod, 
                               bool bNoBitMask)    
        {
            long erret = (long)ERROR_VALUES.READ_NOT_POSSIBLE;

            float[] blockRead;
            short pos;

            blockRead = new float[BLOCK_NR_REAL];

            erret = m_IFC.BlockRealRead(r[0].addr, r[0].fbNr, r[0].fNr, r[0].code, ref blockRead);

            for (int k = 0; (k < noValues) && (k < r.Length) && (k < retValues.Length); k++)
            {
                // Get the value from the original block...(9 presets)
                pos = r[k].pos;
                if (pos >= 0 && pos < BLOCK_NR_REAL && erret == (long)ERROR_VALUES.ERR_MSG_OK)
                    retValues[k] = blockRead[pos];
                else
                    retValues[k] = -9999.9f;

                if (r[k].bitNr > 0 && bNoBitMask == false)		// Only one bit in the value is used
                {
                    short i_val = (short)retValues[k];
                    short mask = (short)(((ushort)0x01) << (r[k].bitNr - 1));
                    i_val = (short)((ushort)i_val & mask);
                    if (i_val != 0)
                        retValues[k] = 1;
                    else
                        retValues[k] = 0;
                }
            }
            return erret;
        }

        /// <summary>
        /// This method reads the FB - Block (ICS FB 806 / C. FB 333 / B. FB 807 / TC FB 809)
        /// </summary>
        /// <param name="r">Read configuration parameter settings.</param>
        /// <param name="retValues">Values read from the system.</param>
        /// <param name="noValues">Number of values to read.</param>
        /// <param name="bNoBitMask">Bit mask if set.</param>
        /// <returns></returns>
        private long ReadFbBlock(ISO1745READWRITE[] r, 
                                 ref float[] retValues, 
                                 short noValues, 
                                 bool bNoBitMask)
        {
            long erret = (long)ERROR_VALUES.READ_NOT_POSSIBLE;

            byte typ;
            short pos;
            ICS_FB_RB block_dat;
            block_dat = new ICS_FB_RB();

            // Only r[0] selects the block; the other entries only pick positions inside it.
            UInt16 channel = MAKECHANNEL((UInt16)r[0].fbNr, (UInt16)r[0].fNr);

            block_dat.data_real = new float[ICS_FB_MAX_REAL];  
            block_dat.data_int = new short[ICS_FB_MAX_INT]; 
            
            // The ICS read and write codes map to the parameter and constant block types; any
            // other code is passed on as the block type itself.
            if (r[0].code == (byte)DATAACCESSROUTINES.ALIENCODEICSREAD)
                typ = ISO1745.KSX_PAR;
            else if (r[0].code == (byte)DATAACCESSROUTINES.ALIENCODEICSWRITE)
                typ = ISO1745.KSX_KON;
            else
                typ = (byte)r[0].code;

            block_dat.data_block_typ = typ;
            block_dat.block_nr = 0;
            erret = m_IFC.FbRead(r[0].addr, r[0].fbNr, r[0].fNr, r[0].code, ref block_dat);

            // On failure retValues is left untouched.
            if (erret != (long)ERROR_VALUES.ERR_MSG_OK)
                return erret;

            for (int k = 0; (k < noValues) && (k < r.Length) && (k < retValues.Length); k++)
            {
                // Get the value from the original block...(9 presets)
                pos = r[k].pos;
                // Float_Int selects the real or the integer array; any other value gives -9999.9.
                switch (r[k].Float_Int)
                {
                    case ISO1745.IN_FLOAT_ARRAY:
                        {
                            if (pos >= 0 && pos < ICS_FB_MAX_REAL && erret == (long)ERROR_VALUES.ERR_MSG_OK)
                                retValues[k] = block_dat.data_real[pos];	// float-Werte
                            else
                                retValues[k] = -9999.9f;
                            break;
                        }
                    case ISO1745.IN_INT_ARRAY:
                        {
                            if (pos >= 0 && pos < ICS_FB_MAX_INT && erret == (long)ERROR_VALUES.ERR_MSG_OK)
                                retValues[k] = block_dat.data_int[pos];	// int-Werte
                            else
                                retValues[k] = -9999.9f;
                            break;
                        }
                    default:
                        {
                            retValues[k] = -9999.9f;
                            break;
                        }
                }
                if (r[k].bitNr > 0)		// Nur ein Bit vom Wert ist gewünscht
                {
                    short i_val = (short)retValues[k];
                    short mask = (short)(((ushort)0x01) << (r[k].bitNr - 1));
                    i_val = (short)((ushort)i_val & mask);
                    if (i_val != 0)
                        retValues[k] = 1;
                    else
                        retValues[k] = 0;
                }
            }
            return erret;
        }

        #region Write

        /// <summary>
        /// This method will write data.
        /// </summary>
        /// <param name="w">The ISO1745READWRITE configuration variable.</param>
        /// <param name="writeValues">The values to write.</param>
        /// <param name="noValues">Number of values to write.</param>
        /// <param name="Zugriff">Currently only ALIFBWRITE (6) and PBWRITE (7) 
        /// for new devices.</param>
        /// <returns></returns>
        public long WriteData(ISO1745READWRITE[] w, float[] writeValues, short noValues, short Zugriff)
        {
            long erret = (long)ERROR_VALUES.READ_NOT_POSSIBLE;
            UInt16 channel = 0;

            if (m_Hline < 0)
                return  (long)ERROR_VALUES.NOT_OPEN;

            // Select (and copy changed) write parameters depending on device-type
            switch (w[0].devType)
            {
                case DEVICETYPE.KS92:
                case DEVICETYPE.KS94:
                    {
                        if (w[0].fbNr > 0)
                        {
                            channel = MAKECHANNEL((UInt16)w[0].fbNr, (UInt16)w[0].fNr);
                        }
                        break;
                    }

                case DEVICETYPE.D380:
                    {
                        break;
                    }

                case DEVICETYPE.KS40:
                case DEVICETYPE.KS4290:
                case DEVICETYPE.KS50:
                case DEVICETYPE.KS90:
                case DEVICETYPE.D280:
                    {
                        break;
                    }
                default:
                    {
                        channel = MAKECHANNEL((UInt16)w[0].fbNr, (UInt16)w[0].fNr);
                        break;
                    }
            } // of switch ( w[0].devType )...

            if (Zugriff == ALIREALWRITE)
            {
                float writeVal = writeValues[0];
                // Setting one bit is a read-modify-write: the whole word is read with bit
                // extraction off, the bit is cleared and then set from writeValues[0] > 0.
                if ((short)w[0].bitNr > 0)
                {
                    float[] inpVal = new float[1];	//source value
                    erret = ReadData(w, ref inpVal, 1, ISO1745.SINGLEREAD, true);   // Read data to write in specific bit 
                    if (erret != (long)ERROR_VALUES.ERR_MSG_OK)
                        return erret;

                    ushort wrt_val = (ushort)inpVal[0];
                    ushort mask = (ushort)(((ushort)0x01) << ((ushort)w[0].bitNr - 1));
                    // MaxValue minus the mask gives its complement, e.g. bitNr 3 gives 0xFFFB; a
                    // word 0x00FF written with 0 becomes 0x00FB.
                    mask = (ushort)(UInt16.MaxValue - mask);
                    wrt_val &= mask;

                    mask = (writeValues[0] > 0) ? (ushort)1 : (ushort)0;
                    mask <<= w[0].bitNr - 1;
                    wrt_val |= mask;
                    writeVal = wrt_val;
                }
                
                erret = m_IFC.RealWrite(w[0].addr, w[0].fbNr, w[0].fNr, w[0].code, writeVal);
                return erret;
            }
            else if (Zugriff == ALIFBWRITE)
            {
                byte typ;

                ICS_FB_RB block_dat;
                block_dat = new ICS_FB_RB();

                block_dat.data_real = new float[ISO1745.ICS_FB_MAX_REAL];
                block_dat.data_int = new short[ISO1745.ICS_FB_MAX_INT];
                if (w[0].code == (byte)DATAACCESSROUTINES.ALIENCODEICSREAD)
                    typ = ISO1745.KSX_PAR;
                else if (w[0].code == (byte)DATAACCESSROUTINES.ALIENCODEICSWRITE)
                    typ = ISO1745.KSX_KON;
                else
                    typ = (byte)w[0].code;
                
                block_dat.data_block_typ = typ;
                block_dat.block_nr = 0;

                byte[] buffer = new byte[706];
                buffer[0] = typ;
                buffer[1] = 0;
                buffer[2] = 0;
                buffer[3] = 0;

                // The whole block is read first so that only one position changes and all other
                // values are written back as read.
                erret = m_IFC.FbRead(w[0].addr, w[0].fbNr, w[0].fNr, w[0].code, ref block_dat);

                if (erret != (long)ERROR_VALUES.ERR_MSG_OK)
                    return erret;

                // pos is checked against the counts the device reported, not against the array
                // sizes.
                if (w[0].Float_Int == ISO1745.IN_FLOAT_ARRAY && w[0].pos < block_dat.nr_real)
                {
                    block_dat.data_real[w[0].pos] = writeValues[0];
                }
                else if (w[0].Float_Int == ISO1745.IN_INT_ARRAY && w[0].pos < block_dat.nr_int)
                {
                    block_dat.data_int[w[0].pos] = (Int16)writeValues[0];
                }
                else
                {
                    return (long)ERROR_VALUES.WRONGPARAMETER;
                }

                // The constants block is unlocked by writing 1 before the block write and locked
                // again with 0 afterwards.
                if (typ == ISO1745.KSX_KON)		// Die Konstanten-Datei mu_ freigegeben werden
                    erret = m_IFC.RealWrite(w[0].addr, 0, 0, (byte)DATAACCESSROUTINES.ALIENCODEINTEGERWRITE, 1);

                if (erret != (long)ERROR_VALUES.ERR_MSG_OK)
                    return erret;

                erret = m_IFC.FbWrite(w[0].addr, w[0].fbNr, w[0].fNr, w[0].code, block_dat);

                // The lock write is repeated when it returns non-zero, and the 1 s pause gives the
                // device time before the next access.
                if (typ == ISO1745.KSX_KON)		// Die Konstanten-Datei mu_ wieder gesperrt werden
                {
                    if (m_IFC.RealWrite(w[0].addr, 0, 0, (byte)DATAACCESSROUTINES.ALIENCODEINTEGERWRITE, 0) != 0)
                    {
                        m_IFC.RealWrite(w[0].addr, 0, 0, (byte)DATAACCESSROUTINES.ALIENCODEINTEGERWRITE, 0);
                    };

                    if (m_IFC.RealWrite(w[0].addr, 0, 0, (byte)DATAACCESSROUTINES.ALIENCODEINTEGERWRITE, 0) != 0)
                    {
                        m_IFC.RealWrite(w[0].addr, 0, 0, (byte)DATAACCESSROUTINES.ALIENCODEINTEGERWRITE, 0);
                    };

                    System.Threading.Thread.Sleep(1000);
                }
                return erret;

            }
            else if (Zugriff == PBWRITE)
            {
                UInt16 channelNo;
                String stringWrite;

                byte[] msg_in = new byte[256];
                byte[] msg_out;
                Int32 nNoBytes = 0;

                // The channel is written as fbNr * 100 + fNr, e.g. block 12, function 3 gives
                // 1203.
                channelNo = (UInt16)(w[0].fbNr * 100 + w[0].fNr);
                float fVal = writeValues[0];
                byte savedBitNr = w[0].bitNr;

                // Entries marked read-only (ReadWrite 0) are refused before anything is sent.
                if (w[0].ReadWrite == 0)
                    return (long)ERROR_VALUES.READ_VALUE_INVALID;

                if ((short)w[0].bitNr > 0)
                {
                    float[] inpVal = new float[1]; //source value
                    // bitNr is set to 0 for the read so that the whole word comes back instead of
                    // a single bit, and for the job string, which carries the whole word; it is
                    // restored afterwards. If the read fails, nothing is written.
                    w[0].bitNr = 0;
      
                    erret = ReadData(w, ref inpVal, 1, ISO1745.PBREAD, true);   // Read data to write in specific bit 
                    if (erret == 0)
                    {
                        ushort wrt_val = (ushort)inpVal[0];
                        ushort mask = (ushort)(((ushort)0x01) << ((ushort)savedBitNr - 1));
                        mask = (ushort)(UInt16.MaxValue - mask);
                        wrt_val &= mask;

                        mask = (ushort)((writeValues[0] > 0) ? 1 : 0);
                        mask <<= savedBitNr - 1;
                        wrt_val |= mask;

                        fVal = wrt_val;
                    }
                    else
                    {
                        w[0].bitNr = savedBitNr;
                        return erret;
                    }
                }
                else
                {
                    // Non-integer formats are sent as fixed-point with NoDec decimals, e.g. 12.34
                    // with NoDec 2 goes out as 1234.
                    if (w[0].iFormat != (short)DATATYPES.ANALOG_INTEGER)    // scale by the number of decimals
                    {
                        for (short i = w[0].NoDec; i > 0; i--)
                            fVal *= 10;
                    }
                }

                // Set the write message
                stringWrite = "=HILSCHER;" + w[0].addr.ToString("d") + ";" +
                channelNo.ToString("d") + ";" +
                w[0].iFormat.ToString("d") + ";" +
                w[0].bitNr.ToString() + ";" +
                w[0].code.ToString("d") + ";" +
                fVal.ToString("f");   // Werte und Parameter
                w[0].bitNr = savedBitNr;

                msg_out = IFCUTILS.ConvertStringToByteArray(stringWrite);

                erret = m_IFC.AliDir(msg_out, ref msg_in, msg_in.Length, ref nNoBytes);
                return erret;
            }
            return erret;
        }
        /// <summary>
        /// This method can calculate a channel number.
        /// </summary>
        /// <param name="a">FB number</param>
        /// <param name="b">FNr number</param>
        private UInt16 MAKECHANNEL(UInt16 a, UInt16 b)
        {
            UInt16 retVal;
            UInt16 temp = (byte)a;
            UInt16 temp1 = (UInt16)(((a) & 256) << 7);
            UInt16 temp2 = (UInt16)(((b) & 0x7F) << 8);
            retVal = (UInt16)(temp | temp1 | temp2);
            return retVal;
        }

        
        #endregion Write

        #endregion API members

        #region Tools

        /// <summary>
        /// This method will copy bytes read from block 0 to a structure PCI_BLOCK_0.
        /// </summary>
        /// <param name="bl0Struct">Block 0 structure.</param>
        /// <param name="p_v_read">Block 0 bytes.</param>
        private void CopyReadBl0Bytes(ref PCI_BLOCK_0 bl0Struct, byte[] p_v_read)
        {
            int ind = 0;
            bl0Struct.state_1 = p_v_read[ind++];
            bl0Struct.state_2 = p_v_read[ind++];
            bl0Struct.state_3 = p_v_read[ind++];
            bl0Struct.vod_in = p_v_read[ind++];

            for (int i = 0; i < BLOCK_0_NR_REAL; i++)
            {
                bl0Struct.data_real[i] = BitConverter.ToSingle(p_v_read, ind);
                ind += 4;
            }

        }

        /// <summary>
        /// This method will copy bytes read from the block to a structure ICS_FB_RB.
        /// </summary>
        /// <param name="fbStruct">Fb structure.</param>
        /// <param name="p_v_fb_read">Fb bytes.</param>
        private void CopyReadFbBytesToICS_FB_RB(ref ICS_FB_RB fbStruct, byte[] p_v_fb_read)
        {
            int ind = 0;
            fbStruct.data_block_typ = p_v_fb_read[ind++];
            fbStruct.block_nr = p_v_fb_read[ind++];
            fbStruct.fb_typ_nr = p_v_fb_read[ind++];
            fbStruct.nr_real = p_v_fb_read[ind++];
            for (int i = 0; i < ICS_FB_MAX_REAL; i++)
            {
                fbStruct.data_real[i] = BitConverter.ToSingle(p_v_fb_read, ind);
                ind += 4;
            }

            fbStruct.nr_int = p_v_fb_read[ind++];
            fbStruct.dummy = p_v_fb_read[ind++];
            for (int i = 0; i < ICS_FB_MAX_INT; i++)
            {
                fbStruct.data_int[i] = BitConverter.ToInt16(p_v_fb_read, ind);
                ind += 2;
            }
        }

        /// <summary>
        /// This method will copy ICS_FB_RB structure to a set of bytes
        /// </summary>
        /// <param name="fbStruct">Fb structure.</param>
        /// <param name="p_v_fb_read">Fb bytes.</param>
        private void CopyICS_FB_RB_ToBytes(ICS_FB_RB fbStruct, ref byte[] p_v_fb_read)
        {
            int ind = 0;
            p_v_fb_read[ind++] = fbStruct.data_block_typ;
            p_v_fb_read[ind++] = fbStruct.block_nr;
            p_v_fb_read[ind++] = fbStruct.fb_typ_nr;
            p_v_fb_read[ind++] = fbStruct.nr_real;
            for (int i = 0; i < ICS_FB_MAX_REAL; i++)
            {
                byte[] fVal = BitConverter.GetBytes(fbStruct.data_real[i]);
                p_v_fb_read[ind++] = fVal[0];
                p_v_fb_read[ind++] = fVal[1];
                p_v_fb_read[ind++] = fVal[2];
                p_v_fb_read[ind++] = fVal[3];
            }
            p_v_fb_read[ind++] = fbStruct.nr_int;
            p_v_fb_read[ind++] = fbStruct.dummy;
            for (int i = 0; i < ICS_FB_MAX_INT; i++)
            {
                byte[] iVal = BitConverter.GetBytes(fbStruct.data_int[i]);
                p_v_fb_read[ind++] = iVal[0];
                p_v_fb_read[ind++] = iVal[1];
            }
        }

        #endregion Tools

    }
}
