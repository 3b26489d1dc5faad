using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace VeltaRen //********************************************************************************************************
{
    /// <summary>
    /// Wraps one blocking TCP client socket. The static events are shared by every instance.
    /// </summary>
    class EthernetComm
    {
        #region private declarations
        private const int BUFFERSIZE = 1024;
        private static byte[] response = null;
        #endregion

        #region public declarations
        private Socket ClientSocket = null;
        // Thread signal.
        private static ManualResetEvent connectDone =
            new ManualResetEvent(false);
        private static ManualResetEvent sendDone =
            new ManualResetEvent(false);
        private static ManualResetEvent receiveDone =
            new ManualResetEvent(false);
        private int m_Timeout = 0;
        #endregion

        #region class public functions
        public EthernetComm()
        {
        }

        /************************************************************************
        Funktion      : int CreateSocket ( string ipString, int iPort, int nTimeout  )
        ------------------------------------------------------------------------
        zweck         : Open Socket for communication with server.
        ------------------------------------------------------------------------
        Parameter Type         Name          I/O  comment
        rc        int                        O    ret=0: sucessful, ret = Fehlercodes
        ipString  char           ip           I    Zeiger auf ip-string  format: "xx.yy.zz.rr"
        port      long           port         I    port 
        nTimeout  long           long         I    timeout in ms, if timeout = 0 -> wait until correct response is received. 
        ************************************************************************/
        public int CreateSocket(string ipString, int iPort, int nTimeout )
        {
            m_Timeout = nTimeout;
            // A second call keeps the existing socket and returns 0 without connecting again. It
            // still overwrites m_Timeout, but the new value does not reach the socket's
            // ReceiveTimeout.
            if (ClientSocket != null)
            {
                return 0;
            }

            try
            {
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(ipString), iPort);

                // Create the socket
                ClientSocket = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);

                ClientSocket.Blocking = true;
                // Receive timeout in ms: values above 1000 are cut to a tenth, so 5000 gives 500.
                // Smaller values pass through, and 0 means Receive blocks until data arrives.
                ClientSocket.ReceiveTimeout = (m_Timeout > 1000 ? m_Timeout /10:  m_Timeout);
                ClientSocket.ReceiveBufferSize = BUFFERSIZE;
                ClientSocket.SendBufferSize = BUFFERSIZE;
                // Send timeout is fixed at 100 ms, whatever nTimeout is.
                ClientSocket.SendTimeout = 100;
                ClientSocket.Connect(remoteEP);
            }
            catch (SocketException s)
            {
                // Socket errors come back as the error code. Other failures, such as a malformed
                // IP string, are rethrown with the message prefixed. The unconnected socket is
                // closed and dropped so that the next call connects again.
                if (ClientSocket != null)
                    ClientSocket.Close();
                ClientSocket = null;
                return s.ErrorCode;
            }
            catch (Exception ex)
            {
                throw new Exception("Create Socket: " + ex.Message);
            }
            return 0;
        }

        // Connect to a remote device.
        // ---------------------------
        private static void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                Socket client = (Socket)ar.AsyncState;
                // Complete the connection.
                client.EndConnect(ar);
                connectDone.Set();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /************************************************************************
        Funktion      : int CloseSocket ( void )
        ------------------------------------------------------------------------
        zweck         : Close Socket for communication.
        ------------------------------------------------------------------------
        Parameter Type         Name          I/O  comment
        ret       int                        O    ret=0: sucessful, ret = Fehlercodes
        ************************************************************************/
       public int CloseSocket()
        {
            try
            {
                if (ClientSocket != null)
                {
                    ClientSocket.Shutdown(SocketShutdown.Both);
                    // Close(1) waits up to 1 second for queued data to be sent. The field is then
                    // cleared so that CreateSocket builds a new socket.
                    ClientSocket.Close(1);
                    ClientSocket = null;
                    return 0;
                }
                // Returned when there is no open socket to close.
                return (int)-102; // CloseSocket
            }
            catch (SocketException s)
            {
                // Shutdown fails on a connection the peer has already dropped; the socket is
                // still closed and cleared, so that CreateSocket connects again.
                ClientSocket.Close();
                ClientSocket = null;
                return s.ErrorCode;
            }
        }

        /************************************************************************
        Funktion      : int Send ( byte[] sendBytes )
        ------------------------------------------------------------------------
        zweck         : sends message on socket
        ------------------------------------------------------------------------
        Parameter Type         Name          I/O  comment
        ret       int                        O    ret=0: sucessful, ret = Fehlercodes
        sendBytes byte[]                     I    ptr. to sendbuffer
        ************************************************************************/
        public int Send(byte[] sendBytes)
        {
            if (ClientSocket == null || ClientSocket.Connected == false)
            {
                // -7 means there is no socket or it is not connected. Receive uses the same code.
                return -7;
            }

            bool orgBlocking = ClientSocket.Blocking;
            try
            {
                byte[] tmp = new byte[1]; 
                // A zero-byte send in non-blocking mode probes the connection state. Its outcome
                // is only logged and does not stop the real send below.
                ClientSocket.Blocking = false;
                ClientSocket.Send(tmp, 0, 0);
                Console.WriteLine("Connected!");
            }
            catch (SocketException e)
            {
                // 10035 is WSAEWOULDBLOCK: the link is still up, but the send buffer is full.
                if (e.NativeErrorCode.Equals(10035))
                    Console.WriteLine("Still Connected, but the Send would block");
                else
                {
                    Console.WriteLine("Disconnected: error code {0}!", e.NativeErrorCode);
                }
            }
            finally
            {
                // The blocking mode is restored before the real send so that Send blocks under
                // SendTimeout.
                ClientSocket.Blocking  = orgBlocking;
            }
            
            int ret;
            try
            {
                // Send IHF Telegram to the general control Computer
                ClientSocket.Send(sendBytes);
                ret = 0;
            }
            catch(SocketException s)
            {
                ret = s.ErrorCode;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ret;
        }
        /// <summary>Bytes received and not yet read, 0 without a socket.</summary>
        public int Available { get { return ClientSocket == null ? 0 : ClientSocket.Available; } }

        public int Receive(ref byte[] recBytes, ref int noBytes)
        {
            if (ClientSocket == null || ClientSocket.Connected == false)
            {
                return -7;
            }

            bool orgBlocking = ClientSocket.Blocking;
            try
            {
                // Receive IHF Telegram from the general control Computer
                byte[] response = new Byte[BUFFERSIZE];
                // Reads at most BUFFERSIZE bytes in one call. A longer telegram arrives over
                // several Receive calls.
                noBytes = ClientSocket.Receive(response, response.Length, 0);
                // When 0 bytes are read, recBytes keeps its old contents and the method still
                // returns 0. Callers must check noBytes.
                if (noBytes > 0)
                {
                    recBytes = new Byte[noBytes];
                    for (int i = 0; i < noBytes; i++ )
                    {
                        recBytes[i] = response[i];
                    }
                }
                return 0;
            }
            catch(SocketException s)
            {
                return s.ErrorCode;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }            
        }


        //*************************************************************************************************
        // A packet structure is defined holding the Socket and the state of the received data
        public class SocketPacket
        {
            public Socket m_currentSocket;
            public int receivedBytes = 0;
            public byte[] dataBuffer = new byte[BUFFERSIZE];
            public int BufferSize = BUFFERSIZE;
        }

        private static void BeginReceive(Socket client)
        {
            try
            {
                SocketPacket state = new SocketPacket();
                state.m_currentSocket = client;
                state.receivedBytes = 0;
                client.BeginReceive(state.dataBuffer, 0, state.dataBuffer.Length, 0, new AsyncCallback(ReceiveCallback), state);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private static void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                // Fetch a user-defined object that contains information
                SocketPacket myState = (SocketPacket)ar.AsyncState;
                Socket client = myState.m_currentSocket;
                int bytesRead = client.EndReceive(ar);

                // signal end of connection
                if (bytesRead <= 0)
                {
                    if (myState.receivedBytes > 0)
                    {
                        response = new Byte[myState.receivedBytes];
                        for (int i = 0; i < myState.receivedBytes; i++)
                        {
                            response[i] = myState.dataBuffer[i];
                        }
                    }
                    receiveDone.Set();
                }
                else
                {
                    myState.receivedBytes += bytesRead;
                    // The next read starts at bytesRead, the size of the last chunk, not at
                    // receivedBytes.
                    client.BeginReceive(myState.dataBuffer, bytesRead, myState.dataBuffer.Length-bytesRead, 0, 
                                 new AsyncCallback(ReceiveCallback), myState);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //*************************************************************************************************
        private static void BeginSend(Socket client, byte[] byteData)
        {
            client.BeginSend(byteData, 0, byteData.Length, 0, 
                new AsyncCallback(SendCallback), client);
        }

        private static void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Complete sending the data to the remote device.
                Socket client = (Socket)ar.AsyncState;
                // Completes the send before sendDone is signalled.
                int bytesSent = client.EndSend(ar);
                sendDone.Set();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion
    } // *** EthernetComm
}
