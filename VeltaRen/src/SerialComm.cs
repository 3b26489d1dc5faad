/*
 * Wraps one System.IO.Ports.SerialPort opened from a SERIALCOMMPARA. Data comes in two ways: Read
 * pulls straight from the port, or, when Open is called with bWithReceiveEvent, a DataReceived
 * handler drains the port into a byte queue that GetReceivedBytes then splits at a terminator
 * byte. The queue is shared between the port's event thread and callers, so both sides lock
 * thisLock. Without an open port Read returns -7, Write false, Close -6 and Flush does nothing.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Collections.Generic; //************************************************************************************************************


namespace VeltaRen //********************************************************************************************************
{
    public class SerialComm
    {
        #region public declaration
        SerialPort comPort;
        #endregion

        #region private declaration
        SERIALCOMMPARA m_CommPara;

        #endregion

        #region class public functions

        /// <summary>
        /// Received bytes in arrival order; filled only when Open was called with bWithReceiveEvent
        /// true.
        /// </summary>
        Queue<byte> receiveQueue = new Queue<byte>();

        object thisLock = new object();

        public SerialComm()
        {

        }
        public short Open(SERIALCOMMPARA para)
        {

            try
            {
                m_CommPara = para;
                comPort = new SerialPort(para.portName, para.baudRate,
                    para.parity, para.dataBits, para.stopBits);
                if (comPort == null)
                {
                    return -7;
                }
                comPort.ReadBufferSize = 1024;
                comPort.WriteBufferSize = 1024;
                // A ReadTimeout of 1 ms makes Read return 0 almost at once when no byte arrives,
                // through its TimeoutException catch.
                comPort.ReadTimeout = 1;
                comPort.Open();
                if (comPort.IsOpen)
                {
                    return 0;
                }
                return -7;
            }
            catch (System.IO.IOException s)
            {
                throw new Exception("Open port: " + para.portName + " " + s.Message);
            } 
            catch (Exception ex)
            {
                throw new Exception("Open port: " + para.portName + " " + ex.Message);
            }

        }

        public short Open(SERIALCOMMPARA para, bool bWithReceiveEvent)
        {
            short nRet = -7;
            try
            {
                nRet = Open(para);
                if (bWithReceiveEvent)
                {
                    // The handler is attached only after the port opened; SerialPort raises it on
                    // a thread of its own, not the caller's.
                    comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
                }

            }
            catch (Exception ex)
            {
                nRet = -7;
                throw new Exception("Open port: " + para.portName + " " + ex.Message);
            }
 
            return nRet;
        }
        /// <summary>
        /// Reads the bytes pending when the event fires and appends them to receiveQueue under the
        /// lock; any exception is swallowed, so a failed read loses that batch without notice.
        /// </summary>
        void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort sp = (SerialPort)sender;

                int bytesToRead = sp.BytesToRead;
                byte[] recByte = new byte[bytesToRead];

                
                int iRead = sp.Read(recByte, 0, bytesToRead);

                lock (thisLock)
                {
                    // Enqueues only the bytes Read actually returned (iRead), which may be fewer
                    // than BytesToRead.
                    for (int i = 0; i < iRead; i++)
                    {
                        receiveQueue.Enqueue(recByte[i]);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns 0 when a terminator was found, replaced by 0 as the last element of retBytes; -2
        /// when maxBytes or the counted bytes ran out first, with the taken bytes still removed; -1
        /// on an empty queue; -3 on an exception. Example: queue 41 42 0D 43, terminator 0D,
        /// maxBytes 10: iCount is 3, retBytes becomes 41 42 00, result 0, and 43 stays queued. With
        /// maxBytes 2 it takes 41 42, returns -2 and leaves 0D queued.
        /// </summary>
        public short GetReceivedBytes(int maxBytes, byte bTerminateByte, ref byte[] retBytes)
        {
            try
            {
                lock (thisLock)
                {
                    if (receiveQueue.Count > 0)
                    {
                        int iCount = 0;
                        int nRetData = 0;
                        // iCount counts the bytes up to and including the first terminator, or the
                        // whole queue when there is none, and sizes retBytes.
                        foreach (byte b in receiveQueue)
                        {
                            ++iCount;
                            if (b == bTerminateByte)
                            {
                                break;
                            }
                        }
                        retBytes = new Byte[iCount];
                        // A do-while, so at least one byte is taken even when maxBytes is 0 or
                        // less.
                        do
                        {
                            retBytes[nRetData] = receiveQueue.Dequeue();
                            if (retBytes[nRetData] == bTerminateByte)
                            {
                                retBytes[nRetData] = 0;
                                return 0;
                            }
                            ++nRetData;
                        }
                        while ((nRetData < maxBytes) && ((nRetData < iCount) && (receiveQueue.Count > 0)));

                        return -2;
                    }
                    return -1;
                }
            }
            catch (Exception ex)
            {
            }
            return -3;
        }


        /// <summary>
        /// Returns 0 when the port closed, -1 if it still reports open afterwards, and -6 when
        /// there was no open port.
        /// </summary>
        public short Close()
        {
            try
            {
                if (comPort != null && comPort.IsOpen)
                {
                    comPort.Close();
                    if (comPort.IsOpen == false)
                    {
                        return 0;
                    }
                    return -1;
                }
                return -6;
            }
            catch (System.IO.IOException s)
            {
                throw new Exception("Closeport: " + s.Message);
            }
            catch (Exception ex)
            {
                throw new Exception("Closeport: " + ex.Message);
            }
        }

        public int Read(ref byte[] readData, int offset, int count)
        {
            int readSizeBytes = 0;
            try
            {
                if (comPort == null || comPort.IsOpen == false)
                {
                    return -7;
                }

                // Returns at least one byte, up to count; with no data the 1 ms timeout ends in
                // the catch below, so 0 means nothing arrived rather than an error.
                readSizeBytes = comPort.Read(readData, offset, count);
                return readSizeBytes;
            }
            catch (TimeoutException t)
            {
                String Message = t.Message;
                return 0;
            }
            catch (System.IO.IOException s)
            {
                throw new Exception("Read: " + s.Message);
            }
            catch (Exception ex)
            {
                throw new Exception("Read: " + ex.Message);
            }
        }

        public bool Write(byte[] writeData, int offset, int count)
        {
            try
            {
                // False only when no port is open; write failures throw instead.
                if (comPort == null || comPort.IsOpen == false)
                {
                    return false;
                }

                comPort.Write(writeData, offset, count);
                return true;
            }

            catch (System.IO.IOException s)
            {
                throw new Exception("Write: " + s.Message);
            }
            catch (Exception ex)
            {
                throw new Exception("Write: " + ex.Message);
            }
        }

        public void Flush()
        {
            try
            {
                if (comPort == null || comPort.IsOpen == false)
                {
                    return;
                }
                // Discards the driver's receive and transmit buffers; bytes the DataReceived
                // handler has already moved into receiveQueue stay there.
                comPort.DiscardInBuffer();
                comPort.DiscardOutBuffer();
                 
            }

            catch (System.IO.IOException s)
            {
                throw new Exception("Flush: " + s.Message);
            }
        }
        #endregion
    } // Class SerialComm
}
