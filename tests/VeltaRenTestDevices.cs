/*
 * Provides local peers for the VeltaRen tests: helpers pick a free loopback port and launch a
 * python3 script or module that serves on it, and Iso1745Device acts as an ISO 1745 device on its
 * own loopback listener. Python returns only after a TCP probe succeeds, so callers can talk to
 * the server at once. The device keeps one dictionary of values shared by all its connections. A
 * value written on one connection can therefore be read on another, and tests can seed it with
 * Store and check it with Stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    // Devices on 127.0.0.1 for the VeltaRen tests: Debian's Python servers, and an ISO 1745 device.
    static class VeltaRenTestDevices
    {
        /// <summary>
        /// Python script run with -c: one block of 200 zero registers serves as both holding and
        /// input registers, so whatever a write function puts there reads back with read function
        /// 3. The port comes from the first argument after the script.
        /// </summary>
        public const string ModbusSlave = "import sys\n"
            + "from pymodbus.server import StartTcpServer\n"
            + "from pymodbus.datastore import ModbusSequentialDataBlock as B, ModbusSlaveContext as S, ModbusServerContext as C\n"
            + "b = B(0, [0] * 200)\n"
            + "StartTcpServer(context=C(slaves=S(hr=b, ir=b), single=True), address=('127.0.0.1', int(sys.argv[1])))\n";

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused loopback port; the listener
        /// is stopped right away so the caller can bind that port itself.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Starts Debian's python3 (not a pyenv one on PATH) and waits until the port takes connections.
        public static Process Python(int port, params string[] args)
        {
            var psi = new ProcessStartInfo("/usr/bin/python3") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            // Each argument is wrapped in double quotes with inner quotes backslash-escaped, so a
            // multi-line script such as ModbusSlave stays a single argument.
            foreach (string a in args) psi.Arguments += "\"" + a.Replace("\"", "\\\"") + "\" ";
            var p = Process.Start(psi);
            // Reading both redirected streams asynchronously keeps the child from blocking on a
            // full pipe.
            p.BeginErrorReadLine(); p.BeginOutputReadLine();
            // Up to 100 connection attempts, 100 ms apart, about ten seconds of waiting. The sleep
            // runs only after a refused attempt, and a successful probe connection is closed at
            // once.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { new TcpClient("127.0.0.1", port).Close(); return p; } catch (SocketException) { }
            // A server that never listened is killed so it does not outlive the test; args[0] puts
            // the -c or -m form in the message.
            p.Kill();
            throw new Exception("python3 " + args[0] + " does not listen on " + port);
        }
    }

    // An ISO 1745 device on TCP: answers "EOT aa cc,ff,nn ENQ" with "STX cc=value ETX BCC" (a
    // function block, code B1 to B3, with "STX cc,ff,nn=block ETX BCC") and stores
    // "EOT aa STX cc,ff,nn=value ETX BCC", answering ACK. A silent one never answers.
    sealed class Iso1745Device : IDisposable
    {
        /// <summary>
        /// Port 0 again gives a free port, read into Port after Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Keyed by the text between the address and ENQ or '=', such as 'cc,ff,nn'; every
        /// connection thread and the test thread use it, hence the locks.
        /// </summary>
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>
        /// Every accepted connection, kept so Drop can close them.
        /// </summary>
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly bool silent;
        public readonly int Port;

        public Iso1745Device(bool silent = false)
        {
            this.silent = silent;
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Accept loop on a background thread, with one more background thread per connection;
            // the loop ends when Dispose stops the listener and AcceptTcpClient throws
            // SocketException.
            new Thread(() => { try { while (true) { var c = listener.AcceptTcpClient(); lock (clients) clients.Add(c); new Thread(() => Talk(c)) { IsBackground = true }.Start(); } } catch (SocketException) { } }) { IsBackground = true }.Start();
        }

        void Talk(TcpClient c)
        {
            using (c)
            {
                var s = c.GetStream();
                var b = new byte[256];
                // Bytes pile up in t until a whole telegram has arrived, since TCP may split one
                // telegram over several reads.
                string t = "";
                int n;
                // Read errors after Drop or a peer close end this thread quietly, and using then
                // disposes the client.
                try
                {
                    while ((n = s.Read(b, 0, b.Length)) > 0)
                    {
                        t += Encoding.ASCII.GetString(b, 0, n);
                        int enq = t.IndexOf('\x05'), etx = t.IndexOf('\x03');
                        // A read request is complete once ENQ has arrived; a write needs ETX plus
                        // at least the BCC byte after it. A silent device keeps reading and never
                        // answers.
                        if (silent || (enq < 0 && (etx < 0 || etx + 1 >= t.Length))) continue;
                        // Skips EOT and the two address characters, so req starts at the code;
                        // clearing t drops anything received after the telegram.
                        string req = t.Substring(t.IndexOf('\x04') + 3);
                        t = "";
                        byte[] reply = { 6 };
                        if (enq >= 0)
                        {
                            string key = req.Substring(0, req.IndexOf('\x05')), v;
                            lock (values) values.TryGetValue(key, out v);
                            // Keys starting with B are answered as 'key=block'. A stored value
                            // that already holds '=' pairs, as in the bit test, is sent unchanged.
                            // Otherwise the two-character code is prefixed, and a missing key
                            // reads as 0: key '07,03,04' with nothing stored gives body '07=0'
                            // plus ETX.
                            string body = (key[0] == 'B' ? key + "=" : v != null && v.Contains("=") ? "" : key.Substring(0, 2) + "=") + (v ?? "0") + "\x03";
                            byte bcc = 0;
                            // BCC is the XOR of every body character, ETX included and STX
                            // excluded.
                            foreach (char ch in body) bcc ^= (byte)ch;
                            reply = Encoding.ASCII.GetBytes("\x02" + body + (char)bcc);
                        }
                        else
                        {
                            // A write arrives as STX 'cc,ff,nn=value' ETX; the text between them
                            // is split at '=' into key and value, and the reply stays the single
                            // ACK byte.
                            string[] kv = req.Substring(1, req.IndexOf('\x03') - 1).Split('=');
                            lock (values) values[kv[0]] = kv[1];
                        }
                        s.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception) { }
            }
        }

        public void Store(string key, string value) { lock (values) values[key] = value; }

        /// <summary>
        /// Store seeds a value as if it had been written over the line; Stored returns null for a
        /// key never written.
        /// </summary>
        public string Stored(string key) { string v; lock (values) values.TryGetValue(key, out v); return v; }

        // Drops every open connection, as a device does when it restarts.
        public void Drop() { lock (clients) { foreach (var c in clients) c.Close(); clients.Clear(); } }

        /// <summary>
        /// Stops only the listener; open connections and their threads remain until Drop or the
        /// client closes them.
        /// </summary>
        public void Dispose() { listener.Stop(); }
    }
}
