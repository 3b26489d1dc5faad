/*
 * Wraps two fieldbus interface drivers behind the same call pattern: ProfibusIfc calls the native
 * CIF32DLL functions and ProfibusIfcX the CIFX32DLL functions, each for device numbers 0 to 3.
 * Open must succeed for a device before Read, Write, ReadFromWriteMemory or ReadParameterCh do
 * anything; it brings up driver and board, sets the host ready and records the device in a
 * per-instance open flag, which Close clears. Calls on a device that is not open return -1, and a
 * device number of 4 or more throws. Each public method except the constructors catches its
 * exceptions and rethrows them as a new Exception whose message starts with a prefix naming the
 * operation, so driver errors arrive as return codes and argument or setup errors as exceptions.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace VeltaRen //********************************************************************************************************
{
    /// <summary>
    /// Per-device state lives in m_PbOpen, while m_Timeout is one value for the whole instance, so
    /// the last Open call sets the timeout used by the exchanges of every device.
    /// </summary>
    public class ProfibusIfc
    {
        #region ProfibusDLL Declaration
        /// <summary>
        /// The native functions return Int16 status codes that the methods compare with
        /// EPBERR.CIF_NO_ERROR; byte buffers are passed as a ref to their first element, so the
        /// native side reads or writes the managed array itself.
        /// </summary>
        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevOpenDriver(UInt16 usDevNumber);
        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevCloseDriver(UInt16 usDevNumber);
        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevGetBoardInfo(UInt16 usDevNumber, UInt16 usSize, ref byte pvData);

        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevInitBoard(UInt16 usDevNumber, IntPtr pDevAddress);
        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevSetHostState(UInt16 usDevNumber, UInt16 usMode, UInt32 ulTimeout);

        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevExitBoard(UInt16 usDevNumber);
        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevExchangeIO(UInt16 usDevNumber, UInt16 usSendOffset, UInt16 usSendSize, ref byte pvSendData, UInt16 usReceiveOffset, UInt16 usReceiveSize, ref byte pvReceiveData, UInt32 ulTimeout);

        [DllImport("CIF32DLL.dll")]
        private static extern Int16 DevReadSendData(UInt16 usDevNumber, UInt16 usOffset, UInt16 usSize, ref byte pvData);
        #endregion
        #region private declarations

        private const Int16 HOST_NOT_READY = (0);
        private const UInt16 HOST_READY = (1);

        /// <summary>
        /// Open flags for device numbers 0 to 3; the array length is the bound every method checks
        /// the device number against.
        /// </summary>
        private bool[] m_PbOpen = new bool[4];
        /// <summary>
        /// Timeout handed to DevExchangeIO; it stays 10 until Open replaces it with nTimeout.
        /// </summary>
        private UInt32 m_Timeout = 10;
        #endregion

        #region class public functions

        public ProfibusIfc()
        {

        }
        /*****************************************************************************
        FUNKTION      : Open
        -----------------------------------------------------------------------------
        ZWECK         : Open Profibus driver and Host
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 Open(UInt16 usDevNumber, Int16 nTimeout)
        {
            try
            {
                // Convert.ToUInt32 throws OverflowException for a negative nTimeout, which the
                // catch below rethrows with the prefix; the timeout is stored before the device
                // number is checked, so it changes even when Open then fails.
                m_Timeout = Convert.ToUInt32(nTimeout);

                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Open: " + usDevNumber.ToString() +  " ???");
                }

                // Every step after the driver opens closes the driver again on failure before
                // throwing, so a failed Open leaves m_PbOpen unset. Messages thrown inside this
                // try reach the outer catch and end up carrying the Profibus-Open prefix twice.
                Int16 nRet = DevOpenDriver(usDevNumber);
                if (nRet != (short)EPBERR.CIF_NO_ERROR)
                {
                    throw new Exception("Profibus-Open: DevOpen ( " + nRet.ToString());
                }
                // Board info is requested with a size of 56 into a 256-byte buffer; only the
                // return code is used, and the buffer is dropped.
                Byte[] boardInfo = new Byte[256];
                UInt16 boardInfoSize = 56;
                nRet = DevGetBoardInfo(usDevNumber, boardInfoSize, ref boardInfo[0]);
                if (nRet != (short)EPBERR.CIF_NO_ERROR)
                {
                    DevCloseDriver(usDevNumber);
                    throw new Exception("Profibus-Open: DevBoardInfo ( " + nRet.ToString());
                }

                nRet = DevInitBoard(usDevNumber, IntPtr.Zero);
                if (nRet != (short)EPBERR.CIF_NO_ERROR)
                {
                    DevCloseDriver(usDevNumber);
                    throw new Exception("Profibus-Open: DevInit ( " + nRet.ToString());
                }
                // The host state is set ready with a timeout argument of 0; only once this
                // succeeds is the device marked open.
                nRet = DevSetHostState(usDevNumber, HOST_READY, 0);
                if (nRet != (short)EPBERR.CIF_NO_ERROR)
                {
                    DevCloseDriver(usDevNumber);
                    throw new Exception("Profibus-Open: DevSetHostState ( " + nRet.ToString());
                }

                // Open does not look at this flag beforehand, so calling it for a device that is
                // already open runs the whole sequence again.
                m_PbOpen[usDevNumber] = true;

                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Open:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : Close
        -----------------------------------------------------------------------------
        ZWECK         : Close Profibus driver and Host
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 Close(UInt16 usDevNumber)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Close: " + usDevNumber.ToString() +  " ???");
                }

                // DevExitBoard's result is overwritten by DevCloseDriver's, so the returned code
                // reflects only closing the driver; the flag is cleared whatever either call
                // returns.
                if (m_PbOpen[usDevNumber])
                {
                    Int16 nRet = DevExitBoard(usDevNumber);   // Exit Netx Board
                    nRet = DevCloseDriver(usDevNumber);   // Exit Netx Driver
                    m_PbOpen[usDevNumber] = false;
                    return nRet;
                }
                // Closing a device that is not open returns -1 without calling the driver.
                return -1;

            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Close:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : Read
        -----------------------------------------------------------------------------
        ZWECK         : Send and Receive Data vie Profibus
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 Read(UInt16 usDevNumber, UInt16 usMemAddr, Int16 nDatenTyp, ref Byte[] ReceiveData)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Read: " + usDevNumber.ToString() +  " ???");
                }
                if (m_PbOpen[usDevNumber])
                {
                    // Nothing is sent: usSizeW is 0 and sendByte only supplies a valid reference
                    // for the send argument, so the exchange only receives.
                    Byte[] sendByte = new byte[1];
                    UInt16 usSizeW = 0;
                    UInt16 usRecSizeW = 4;
                    sendByte[0] = 0;

                    // ReceiveData is replaced by a new 8-byte array, twice usRecSizeW, whatever
                    // the caller passed in.
                    ReceiveData = new Byte[usRecSizeW * 2];
                    for (int i = 0; i < usRecSizeW;i++)
                    {
                        ReceiveData[i] = 0;
                    }

                    // Send and receive both use usMemAddr as offset and the instance-wide
                    // m_Timeout; the driver's status is returned unchanged and ReceiveData holds
                    // whatever the driver wrote into it.
                    Int16 nRet = DevExchangeIO(usDevNumber, usMemAddr, usSizeW, ref sendByte[0], usMemAddr, usRecSizeW, ref ReceiveData[0], m_Timeout);
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Read:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : ReadFromWriteMemory
        -----------------------------------------------------------------------------
        ZWECK         : Send and Receive Data vie Profibus
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 ReadFromWriteMemory(UInt16 usDevNumber, UInt16 usMemAddr, Int16 nDatenTyp, ref Byte[] ReceiveData)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Read: " + usDevNumber.ToString() + " ???");
                }
                if (m_PbOpen[usDevNumber])
                {
                    UInt16 usRecSizeW = 4;
                    // Same 8-byte result buffer as Read, filled through DevReadSendData from the
                    // send-data area at usMemAddr instead of through DevExchangeIO.
                    ReceiveData = new Byte[usRecSizeW * 2];
                    for (int i = 0; i < usRecSizeW; i++)
                    {
                        ReceiveData[i] = 0;
                    }

                    // The size argument is 4, as in Read, and no timeout is given to this call.
                    Int16 nRet = DevReadSendData(usDevNumber, usMemAddr, usRecSizeW, ref ReceiveData[0]);
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-ReadFromWriteMem:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : Write
        -----------------------------------------------------------------------------
        ZWECK         : Send and Receive Data vie Profibus
        -----------------------------------------------------------------------------
        PARAMETER     : Byte[]* pvSendData
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 Write(UInt16 usDevNumber, UInt16 usMemAddr, Int16 nDatenTyp, Byte[] pvSendData, UInt16 usSizeW)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Write: " + usDevNumber.ToString() + " ???");
                }
                if (m_PbOpen[usDevNumber])
                {
                    Byte[] tmpRData = new Byte[256];
                    // The exchange also receives 4 units at the same offset into a 256-byte
                    // scratch buffer that is discarded, so Write returns only the status.
                    // pvSendData must hold at least one element, since the ref to element 0 throws
                    // on an empty array, and usSizeW is passed on without a check against the
                    // array length.
                    Int16 nRet = DevExchangeIO(usDevNumber, usMemAddr, usSizeW, ref pvSendData[0], usMemAddr, 4, ref tmpRData[0], m_Timeout);
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Write:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : ReadParameterCh
        -----------------------------------------------------------------------------
        ZWECK         : Data exchange with master device
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 ReadParameterCh(PARAMETERCHANNEL paraCh)
        {
            try
            {
                if (paraCh.usDevNumber < 0 || paraCh.usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Read Parameterchannel: " + paraCh.usDevNumber.ToString() + " ???");
                }
                // Only the first 8 bytes of this 2400-byte buffer are filled and sent.
                Byte[] abyDatenParaCh = new Byte[2400];

                if (m_PbOpen[paraCh.usDevNumber])
                {
                    Byte[] abyTmpData = new byte[256];
                    // Request header: 0x10 and 0x03, then the code, FB, FKT and TYP numbers of
                    // paraCh as one byte each, then two zero bytes. Convert.ToByte throws
                    // OverflowException for a value outside 0 to 255, which is rethrown with the
                    // prefix.
                    abyDatenParaCh[0] = 0x10;
                    abyDatenParaCh[1] = 0x03;
                    abyDatenParaCh[2] = Convert.ToByte(paraCh.nCode);
                    abyDatenParaCh[3] = Convert.ToByte(paraCh.nFBnr);
                    abyDatenParaCh[4] = Convert.ToByte(paraCh.nFKTnr);
                    abyDatenParaCh[5] = Convert.ToByte(paraCh.nTYPnr);
                    abyDatenParaCh[6] = 0;
                    abyDatenParaCh[7] = 0;

                    // Abort always returns 0, so this check never ends the call.
                    Int16 ret = Abort(paraCh);

                    if (ret != 0)
                        return ret;

                    // The first pass sends 8 units of the header with a receive size of 0, then
                    // reads back 8 units of the send area into abyTmpData.
                    UInt16 usSendSizeW = 8; //  WORD - Length
                    UInt16 usRecSizeW = 8;

                    Int16 Index = 0;
                    // At most two passes. usSendSizeW is cleared after the first pass, so later
                    // passes send nothing, and the read runs again only if ret still holds success
                    // from the pass before. Example: pass 1 succeeds but abyTmpData[0] is not
                    // 0x10, Index becomes 1; pass 2 repeats only DevReadSendData and compares
                    // again, and if it still differs the loop ends with CO_ERR_DLL.
                    while (Index < 2)
                    {
                        if (usSendSizeW > 0)
                            ret = DevExchangeIO(paraCh.usDevNumber, paraCh.usMemAddrOffset, usSendSizeW, ref abyDatenParaCh[0], paraCh.usMemAddrOffset, 0, ref abyTmpData[0], m_Timeout);

                        if (ret == (Int16)EPBERR.CIF_NO_ERROR)
                            ret = DevReadSendData(paraCh.usDevNumber, paraCh.usMemAddrOffset, usRecSizeW, ref abyTmpData[0]);

                        usSendSizeW = 0;
                        if (ret != (Int16)EPBERR.CIF_NO_ERROR)
                        {
                            // CIFERR_SMALLBUFFER and CIF_DEVICE_NOT_RUNNING lead to a 1 ms sleep
                            // and another pass. Because ret keeps the failing code and nothing is
                            // resent, that pass takes the same branch again, Index reaches 2 and
                            // the call returns CO_ERR_DLL.
                            if ((ret == (Int16)EPBERR.CIFERR_SMALLBUFFER) || (ret == (Int16)EPBERR.CIF_DEVICE_NOT_RUNNING))
                            {
                                if (Index < 2)
                                {
                                    Index++;
                                    Thread.Sleep(1);
                                    continue;
                                }
                            }
                            // Any other failure code is returned lowered by 1000, so a driver code
                            // of -20 comes back as -1020.
                            return (Int16)(ret - 1000);
                        }
                        // Convert High Byte first if requested (i.e. for Byte parameters or HiByteFirstMode)
                        if ((paraCh.bHiLoPar == (byte)EPB_HILO.PB_PAR_HIBYTEFIRST) || (paraCh.bHiLoPar == (byte)EPB_HILO.PB_PAR_AUTO))
                        {
                            // For HIBYTEFIRST or AUTO the two bytes of each of the first four
                            // 16-bit words, bytes 0 to 7, are exchanged.
                            _swapW(ref abyTmpData, 0);
                            _swapW(ref abyTmpData, 2);
                            _swapW(ref abyTmpData, 4);
                            _swapW(ref abyTmpData, 6);
                        }


                        // Success means the first reply byte, after any swap, equals the request's
                        // first byte 0x10; with a swap this compares what the driver wrote as the
                        // reply's second byte.
                        if (abyTmpData[0] == abyDatenParaCh[0])
                        {
                            return 0;
                        }
                        Index++;

                    }
                    // Reached after two passes that produced no matching reply.
                    return (Int16)EBUSUS485DLL.CO_ERR_DLL;

                }
                return -1;

            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Read Parameterchannel:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns 0 for any paraCh.
        /// </summary>
        private Int16 Abort(PARAMETERCHANNEL paraCh)
        {
            return 0;
        }

        /*******************************************************************************/
        /* UINT8* SwapW: Hilfsprozedur Vertauschung Byte 1/2                           */
        /*******************************************************************************/
        private Byte[] _swapW(ref Byte[] W, Int16 Index)
        {
            // Exchanges W[Index] and W[Index + 1] in the array itself and returns that same array;
            // Index + 1 must lie inside W or IndexOutOfRangeException is thrown.
            byte B;
            B = W[Index];
            W[Index] = W[Index + 1];
            W[Index + 1] = B;
            return (W);
        }

        #endregion

    } // *** Profibus

    /// <summary>
    /// Same public methods as ProfibusIfc, but over CIFX32DLL: each device number gets its own
    /// driver handle and channel handle, and all I/O goes through area 0 of channel 0 on the board
    /// named after the device number. Results are Int32, and Close, Read, Write and ReadParameterCh
    /// pass the native codes through without shifting them.
    /// </summary>
    public class ProfibusIfcX
    {
        #region private declarations

        /// <summary>
        /// Commands for xChannelHostState and xChannelBusState; the ref state argument of those
        /// calls receives the resulting state.
        /// </summary>
        private const UInt32 CIFX_HOST_STATE_NOT_READY = (0);
        private const UInt32 CIFX_HOST_STATE_READY = (1);
        private const UInt32 CIFX_HOST_STATE_READ = (2);
        private const UInt32 CIFX_BUS_STATE_ON = (1);

        /// <summary>
        /// Timeout given to xChannelHostState in both Open and Close.
        /// </summary>
        private const UInt32 HOSTSTATE_TIMEOUT = (5000);
        #endregion

        #region "CIFX32.DLL-Import"

        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xDriverOpen(ref IntPtr phDriver);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xDriverClose(IntPtr hDriver);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xDriverEnumBoards(IntPtr hDriver, UInt32 ulBoard, UInt32 ulSize, ref Byte pvBoardInfo);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xDriverEnumChannels(IntPtr hDriver, UInt32 ulBoard, UInt32 ulChannel, UInt32 ulSize, ref Byte pvChannelInfo);
        [DllImport("CIFX32DLL.dll", CharSet = CharSet.Ansi)]
        private static extern Int32 xChannelOpen(IntPtr hDriver, ref Byte szBoard, UInt32 ulChannel, ref IntPtr phChannel);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xChannelClose(IntPtr hChannel);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xChannelHostState(IntPtr hChannel, UInt32 ulCmd, ref UInt32 pulState, UInt32 ulTimeout);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xChannelBusState(IntPtr hChannel, UInt32 ulCmd, ref UInt32 pulState, UInt32 ulTimeout);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xChannelIORead(IntPtr hChannel, UInt32 ulAreaNumber, UInt32 ulOffset, UInt32 ulDataLen, ref Byte pvData, UInt32 ulTimeout);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xChannelIOWrite(IntPtr hChannel, UInt32 ulAreaNumber, UInt32 ulOffset, UInt32 ulDataLen, ref Byte pvData, UInt32 ulTimeout);
        [DllImport("CIFX32DLL.dll")]
        private static extern Int32 xChannelIOReadSendData(IntPtr hChannel, UInt32 ulAreaNumber, UInt32 ulOffset, UInt32 ulDataLen, ref Byte pvData);
        #endregion

        #region private declaration

        /// <summary>
        /// All four arrays are indexed by device number 0 to 3; m_hChannel holds the handle every
        /// I/O call uses, m_hDriver the handle from xDriverOpen used for board enumeration, channel
        /// open and cleanup on failure.
        /// </summary>
        private bool[] m_PbOpen = new bool[4];
        private UInt32 m_Timeout = 10;
        private IntPtr[] m_hDriver = new IntPtr[4];
        private IntPtr[] m_hChannel = new IntPtr[4];
        
        #endregion

        #region class public functions

        public ProfibusIfcX()
        {
            // Initialize Profibus Device
            for (int i = 0; i < m_hDriver.Length && i < m_hChannel.Length; i++)
            {
                m_hChannel[i] = IntPtr.Zero;
                m_hDriver[i] = IntPtr.Zero;
            }
        }
        /*****************************************************************************
        FUNKTION      : Open
        -----------------------------------------------------------------------------
        ZWECK         : Open Profibus driver and Host
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int16 Open(UInt16 usDevNumber, Int16 nTimeout)
        {
            try
            {
                // A negative nTimeout throws OverflowException here, which is rethrown with the
                // prefix; the value is stored before the device number is checked.
                m_Timeout = Convert.ToUInt32(nTimeout);

                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Open: " + usDevNumber.ToString() + " ???");
                }
                // Both handles are reset, then xDriverOpen fills the driver handle through its ref
                // argument; a new driver handle is opened on every call, also for a device that is
                // already open.
                m_hDriver[usDevNumber] = IntPtr.Zero;
                m_hChannel[usDevNumber] = IntPtr.Zero;
                Int32 nRet = xDriverOpen(ref m_hDriver[usDevNumber]);
                if (nRet != (Int32)EPBERR.CIF_NO_ERROR)
                {
                    throw new Exception("Profibus-Open: xDriverOpen ( " + nRet.ToString());
                }
                Byte[] boardInfo = new Byte[256];
                UInt16 boardInfoSize = 103;
                // The device number doubles as the board index for enumeration; the size is 103
                // into a 256-byte buffer, and only the return code is checked.
                nRet = xDriverEnumBoards(m_hDriver[usDevNumber], usDevNumber, boardInfoSize, ref boardInfo[0]);
                if (nRet != (Int32)EPBERR.CIF_NO_ERROR)
                {
                    // On each failure after xDriverOpen the driver handle is closed before
                    // throwing, and m_PbOpen stays false for the device.
                    xDriverClose(m_hDriver[usDevNumber]);
                    throw new Exception("Profibus-Open: xDriverEnumBoards ( " + nRet.ToString());
                }
                // The board name goes to the driver as a zero-terminated ASCII byte string: for
                // device 1 the five characters of cifX1 are copied and the sixth byte keeps its 0
                // from the new array. Channel 0 of that board is then opened.
                string szBoard = "cifX" + usDevNumber.ToString();
                Byte[] byBoard = new Byte[szBoard.Length + 1];
                for(int i = 0; i < szBoard.Length; byBoard[i] = (byte)szBoard[i++]) ;
                nRet = xChannelOpen(m_hDriver[usDevNumber], ref byBoard[0], 0, ref m_hChannel[usDevNumber]);
                if (nRet != (Int32)EPBERR.CIF_NO_ERROR)
                {
                    xDriverClose(m_hDriver[usDevNumber]);
                    throw new Exception("Profibus-Open: xChannelOpen ( " + nRet.ToString());
                }
                UInt32 u32HostState = CIFX_HOST_STATE_NOT_READY;
                // The host is set ready with HOSTSTATE_TIMEOUT, then the bus is switched on with a
                // timeout of 0; only after both succeed is the device marked open.
                nRet = xChannelHostState(m_hChannel[usDevNumber], CIFX_HOST_STATE_READY, ref u32HostState, HOSTSTATE_TIMEOUT);
                if (nRet != (Int32)EPBERR.CIF_NO_ERROR)
                {
                    xDriverClose(m_hDriver[usDevNumber]);
                    throw new Exception("Profibus-Open: xChannelHostState ( " + nRet.ToString());
                }
                nRet = xChannelBusState(m_hChannel[usDevNumber], CIFX_BUS_STATE_ON, ref u32HostState, 0);
                if (nRet != (Int32)EPBERR.CIF_NO_ERROR)
                {
                    xDriverClose(m_hDriver[usDevNumber]);
                    throw new Exception("Profibus-Open: xChannelBusState ( " + nRet.ToString());
                }
                m_PbOpen[usDevNumber] = true;

                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Open:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : Close
        -----------------------------------------------------------------------------
        ZWECK         : Close Profibus driver and Host
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int32 Close(UInt16 usDevNumber)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Close: " + usDevNumber.ToString() + " ???");
                }

                if (m_PbOpen[usDevNumber])
                {
                    UInt32 u32HostState = CIFX_HOST_STATE_NOT_READY;
                    // The host is set to not ready before the channel is closed; that result is
                    // overwritten, so the xChannelClose code is what comes back, while -1 means
                    // the device was not open.
                    Int32 nRet = xChannelHostState(m_hChannel[usDevNumber], CIFX_HOST_STATE_NOT_READY, ref u32HostState, HOSTSTATE_TIMEOUT);
                    nRet = xChannelClose(m_hChannel[usDevNumber]);   // Exit Netx Board
                    m_PbOpen[usDevNumber] = false;
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Close:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : Read
        -----------------------------------------------------------------------------
        ZWECK         : Send and Receive Data vie Profibus
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int32 Read(UInt16 usDevNumber, UInt16 usMemAddr, Int16 nDatenTyp, ref Byte[] ReceiveData)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Read: " + usDevNumber.ToString() + " ???");
                }
                if (m_PbOpen[usDevNumber])
                {
                    Byte[] sendByte = new byte[1];
                    UInt16 usRecSizeW = 4;
                    sendByte[0] = 0;

                    ReceiveData = new Byte[usRecSizeW * 2];
                    for (int i = 0; i < usRecSizeW; i++)
                    {
                        ReceiveData[i] = 0;
                    }

                    // Reads 4 units from area 0 at offset usMemAddr into a new 8-byte ReceiveData
                    // and returns the native code.
                    Int32 nRet = xChannelIORead(m_hChannel[usDevNumber], 0, usMemAddr, usRecSizeW, ref ReceiveData[0], m_Timeout);
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Read:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : ReadFromWriteMemory
        -----------------------------------------------------------------------------
        ZWECK         : Send and Receive Data vie Profibus
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int32 ReadFromWriteMemory(UInt16 usDevNumber, UInt16 usMemAddr, Int16 nDatenTyp, ref Byte[] ReceiveData)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Read: " + usDevNumber.ToString() + " ???");
                }
                if (m_PbOpen[usDevNumber])
                {
                    UInt16 usRecSizeW = 4;
                    ReceiveData = new Byte[usRecSizeW * 2];
                    for (int i = 0; i < usRecSizeW; i++)
                    {
                        ReceiveData[i] = 0;
                    }

                    // Reads back the send area 0 at usMemAddr through xChannelIOReadSendData;
                    // unlike the other I/O calls it takes no timeout.
                    Int32 nRet = xChannelIOReadSendData(m_hChannel[usDevNumber], 0, usMemAddr, usRecSizeW, ref ReceiveData[0]);
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-ReadFromWriteMem:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : Write
        -----------------------------------------------------------------------------
        ZWECK         : Send and Receive Data vie Profibus
        -----------------------------------------------------------------------------
        PARAMETER     : Byte[]* pvSendData
        RUECKGABE     : 
        *****************************************************************************/
        public Int32 Write(UInt16 usDevNumber, UInt16 usMemAddr, Int16 nDatenTyp, Byte[] pvSendData, UInt16 usSizeW)
        {
            try
            {
                if (usDevNumber < 0 || usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Write: " + usDevNumber.ToString() + " ???");
                }
                if (m_PbOpen[usDevNumber])
                {
                    // Writes usSizeW units from pvSendData to area 0 at usMemAddr; an empty
                    // pvSendData throws on the ref to element 0, and usSizeW is not checked
                    // against the array length.
                    Int32 nRet = xChannelIOWrite(m_hChannel[usDevNumber], 0, usMemAddr, usSizeW, ref pvSendData[0], m_Timeout);
                    return nRet;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Write:" + ex.Message);
            }
        }

        /*****************************************************************************
        FUNKTION      : ReadParameterCh
        -----------------------------------------------------------------------------
        ZWECK         : Data exchange with master device
        -----------------------------------------------------------------------------
        PARAMETER     : none
        RUECKGABE     : 
        *****************************************************************************/
        public Int32 ReadParameterCh(PARAMETERCHANNEL paraCh)
        {
            try
            {
                if (paraCh.usDevNumber < 0 || paraCh.usDevNumber >= m_PbOpen.Length)
                {
                    throw new Exception("Profibus-Read Parameterchannel: " + paraCh.usDevNumber.ToString() + " ???");
                }
                Byte[] abyDatenParaCh = new Byte[2400];

                if (m_PbOpen[paraCh.usDevNumber])
                {
                    Byte[] abyTmpData = new byte[256];
                    abyDatenParaCh[0] = 0x10;
                    abyDatenParaCh[1] = 0x03;
                    abyDatenParaCh[2] = Convert.ToByte(paraCh.nCode);
                    abyDatenParaCh[3] = Convert.ToByte(paraCh.nFBnr);
                    abyDatenParaCh[4] = Convert.ToByte(paraCh.nFKTnr);
                    abyDatenParaCh[5] = Convert.ToByte(paraCh.nTYPnr);
                    abyDatenParaCh[6] = 0;
                    abyDatenParaCh[7] = 0;

                    // Abort returns 0, so the call always goes on.
                    Int32 ret = Abort(paraCh);

                    if (ret != 0)
                        return ret;

                    UInt16 usSendSizeW = 8; //  WORD - Length
                    UInt16 usRecSizeW = 8;

                    // Same two-pass flow as ProfibusIfc.ReadParameterCh: the header is written
                    // once with xChannelIOWrite and 8 units are read back with
                    // xChannelIOReadSendData; a later pass reads again only while ret still holds
                    // success.
                    Int16 Index = 0;
                    while (Index < 2)
                    {
                        if (usSendSizeW > 0)
                            ret = xChannelIOWrite(m_hChannel[paraCh.usDevNumber], 0, paraCh.usMemAddrOffset, usSendSizeW, ref abyDatenParaCh[0], m_Timeout);

                        if (ret == (Int32)EPBERR.CIF_NO_ERROR)
                            ret = xChannelIOReadSendData(m_hChannel[paraCh.usDevNumber], 0, paraCh.usMemAddrOffset, usRecSizeW, ref abyTmpData[0]);

                        usSendSizeW = 0;
                        if (ret != (Int32)EPBERR.CIF_NO_ERROR)
                        {
                            // Here the retry codes are CIFERR_DEV_NO_HANDLES and
                            // CIF_DEVICE_NOT_RUNNING. As ret keeps the failing code and nothing is
                            // resent, a retry code ends in CO_ERR_DLL after the second pass; other
                            // failures are returned as they are.
                            if ((ret == (Int32)EPBERR.CIFERR_DEV_NO_HANDLES) || (ret == (Int32)EPBERR.CIF_DEVICE_NOT_RUNNING))
                            {
                                if (Index < 2)
                                {
                                    Index++;
                                    Thread.Sleep(1);
                                    continue;
                                }
                            }
                            return ret;
                        }
                        // Convert High Byte first if requested (i.e. for Byte parameters or HiByteFirstMode)
                        if ((paraCh.bHiLoPar == (byte)EPB_HILO.PB_PAR_HIBYTEFIRST) || (paraCh.bHiLoPar == (byte)EPB_HILO.PB_PAR_AUTO))
                        {
                            _swapW(ref abyTmpData, 0);
                            _swapW(ref abyTmpData, 2);
                            _swapW(ref abyTmpData, 4);
                            _swapW(ref abyTmpData, 6);
                        }


                        // Success means the first reply byte, after any swap, equals the request's
                        // first byte 0x10.
                        if (abyTmpData[0] == abyDatenParaCh[0])
                        {
                            return 0;
                        }
                        Index++;

                    }
                    // CO_ERR_DLL is cast to Int16 and then widened to the Int32 result.
                    return (Int16)EBUSUS485DLL.CO_ERR_DLL;

                }
                return -1;

            }
            catch (Exception ex)
            {
                throw new Exception("Profibus-Read Parameterchannel:" + ex.Message);
            }
        }

        private Int16 Abort(PARAMETERCHANNEL paraCh)
        {
            return 0;
        }

        /*******************************************************************************/
        /* UINT8* SwapW: Hilfsprozedur Vertauschung Byte 1/2                           */
        /*******************************************************************************/
        private Byte[] _swapW(ref Byte[] W, Int16 Index)
        {
            // Exchanges W[Index] and W[Index + 1] in the array itself and returns that same array;
            // Index + 1 must lie inside W.
            byte B;
            B = W[Index];
            W[Index] = W[Index + 1];
            W[Index + 1] = B;
            return (W);
        }

        #endregion


    }
}
