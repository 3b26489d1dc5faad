/*
 * Exercises VeltaRen's Modbus, ISO 1745, Profibus and FTP classes end to end. Each test opens a
 * line, writes values through the library, reads them back and compares, covering batch reads,
 * bit-level read-modify-write, reconnecting after a dropped connection, and a device that never
 * answers. Modbus and FTP talk to python3 servers started on a free port and killed in finally
 * blocks. ISO 1745 talks to an Iso1745Device whose stored strings show what went over the wire,
 * and the Profibus test opens its line with no peer started by the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using VeltaRen;
using Xunit;

namespace Tests
{
    // VeltaRen's field-bus calls against devices on 127.0.0.1 and the CIF driver stand-in.
    public class VeltaRenTests
    {
        /// <summary>
        /// Builds a Modbus descriptor for slave 1 that reads with function 3 (read holding
        /// registers) and writes with the given function, 6 for one register or 16 for several.
        /// </summary>
        static READWRITE Reg(ushort memAddr, short noWords, short iFormat, short wFunc, byte noDec = 0)
        {
            return new READWRITE { addr = 1, rFunc = 3, wFunc = wFunc, memAddr = memAddr, noWords = noWords, iFormat = iFormat, NoDec = noDec };
        }

        [Fact]
        public void ModbusTcpWritesAndReadsBackEachFormat()
        {
            int port = VeltaRenTestDevices.FreePort();
            // The using disposes the Process object, but only the Kill in finally ends python3.
            using (var slave = VeltaRenTestDevices.Python(port, "-c", VeltaRenTestDevices.ModbusSlave, port.ToString()))
            try
            {
                var mb = new Modbus();
                // a refused open first; the next open must still connect
                mb.SetTcpIpParameter("127.0.0.1", (ushort)VeltaRenTestDevices.FreePort());
                // Nothing listens on this second free port, so the open is refused and must return
                // nonzero without leaving the object unable to open again.
                Assert.NotEqual(0, mb.OpenComport(1));
                // A zero-padded form of the loopback address must still reach the same host.
                mb.SetTcpIpParameter("127.000.000.001", (ushort)port);
                Assert.Equal(0, mb.OpenComport(1));
                // format 0 (byte), 1 (int16, 2 decimals), 2 and 3 (float over two words, FC16)
                var cases = new[] { Tuple.Create(Reg(10, 1, 0, 6), 42f), Tuple.Create(Reg(11, 1, 1, 6, 2), -12.34f),
                                    Tuple.Create(Reg(12, 2, 2, 16), 3.5f), Tuple.Create(Reg(14, 2, 3, 16), -1.25e6f) };
                foreach (var c in cases)
                {
                    var v = new float[1];
                    Assert.Equal(0, mb.WriteData(c.Item1, c.Item2));
                    Assert.Equal(0, mb.ReadData(c.Item1, ref v, 1, false));
                    // Compared to three decimal places because -12.34 goes through an int16 with
                    // two decimals and has no exact float form.
                    Assert.Equal(c.Item2, v[0], 3);
                }
                // several words in one read; bit 3 set by read-modify-write on 0x00F0
                for (ushort a = 20; a < 23; a++) Assert.Equal(0, mb.WriteData(Reg(a, 1, 1, 6), a * 10));
                var vs = new float[3];
                Assert.Equal(0, mb.ReadData(Reg(20, 3, 1, 6), ref vs, 3, false));
                Assert.Equal(new float[] { 200, 210, 220 }, vs);
                // Bit numbers start at 1, so bit 3 is mask 4: 0xF0 (240) becomes 0xF4 (244), which
                // shows the write read the word first rather than overwriting it.
                Assert.Equal(0, mb.WriteData(Reg(30, 1, 1, 6), 0xF0));
                var bit = Reg(30, 1, 1, 6); bit.Bit = 3;
                Assert.Equal(0, mb.WriteData(bit, 1));
                Assert.Equal(0, mb.ReadData(Reg(30, 1, 1, 6), ref vs, 1, false));
                Assert.Equal(0xF4, vs[0]);
                // bit 16 set on that word, then bit 3 cleared on the word whose high bit is now set
                bit.Bit = 16;
                Assert.Equal(0, mb.WriteData(bit, 1));
                bit.Bit = 3;
                Assert.Equal(0, mb.WriteData(bit, 0));
                Assert.Equal(0, mb.ReadData(Reg(30, 1, 1, 6), ref vs, 1, false));
                Assert.Equal(unchecked((short)0x80F0), vs[0]);
                Assert.Equal(0, mb.CloseComport());
            }
            finally { slave.Kill(); }
        }

        /// <summary>
        /// KS98 value on address 1, function block 3, function 4; only the code varies.
        /// </summary>
        static ISO1745READWRITE IsoValue(short code)
        {
            return new ISO1745READWRITE { devType = DEVICETYPE.KS98, addr = 1, fbNr = 3, fNr = 4, code = code };
        }

        [Fact]
        public void Iso1745OverTcpWritesAndReadsAValue()
        {
            using (var dev = new Iso1745Device())
            {
                var iso = new ISO1745();
                iso.SetTcpIpParameter("127.0.0.1", (ushort)dev.Port);
                Assert.Equal(0, iso.OpenComport((short)PORTTYPES.TCPPORT));
                var w = new[] { IsoValue(7) };
                var v = new float[1];
                // The device keeps the written value under its own key, so a read with the same
                // descriptor returns what the write sent.
                Assert.Equal(0, iso.WriteData(w, new[] { 12.5f }, 1, ISO1745.ALIREALWRITE));
                Assert.Equal(0, iso.ReadData(w, ref v, 1, ISO1745.SINGLEREAD, false));
                Assert.Equal(12.5f, v[0]);
                // a D280 read whose first entry has an integer code, which is skipped, reports the others as read
                var d280 = new[] { new ISO1745READWRITE { devType = DEVICETYPE.D280, addr = 1, code = 0 }, new ISO1745READWRITE { devType = DEVICETYPE.D280, addr = 1, fbNr = 3, fNr = 4, code = 7 } };
                var two = new float[2];
                Assert.Equal(0, iso.ReadData(d280, ref two, 2, ISO1745.SINGLEREAD, false));
                Assert.Equal(12.5f, two[1]);
                // the device drops the connection: reads fail until the line is closed and opened again
                dev.Drop();
                Assert.NotEqual(0, iso.ReadData(w, ref v, 1, ISO1745.SINGLEREAD, false));
                Assert.NotEqual(0, iso.ReadData(w, ref v, 1, ISO1745.SINGLEREAD, false));
                iso.CloseComport();
                Assert.Equal(0, iso.OpenComport((short)PORTTYPES.TCPPORT));
                Assert.Equal(0, iso.ReadData(w, ref v, 1, ISO1745.SINGLEREAD, false));
                Assert.Equal(12.5f, v[0]);
                // bit 1 set by read-modify-write on the block value 240 keeps the other bits
                dev.Store("32,01", "33=0,34=0,35=240");
                var bit = new[] { new ISO1745READWRITE { devType = DEVICETYPE.D380, addr = 1, fbNr = 1, code = 0x23, pos = 2, bitNr = 1 } };
                Assert.Equal(0, iso.WriteData(bit, new[] { 1f }, 1, ISO1745.ALIREALWRITE));
                Assert.Equal("241", dev.Stored("35,01,00"));
                Assert.Equal(0, iso.CloseComport());
            }
        }

        [Fact]
        public void Iso1745WritesOneValueOfAFunctionBlock()
        {
            using (var dev = new Iso1745Device())
            {
                // The device holds the block as one string, so each write below must send the
                // whole block with one entry changed; reading 1.5 back later shows the rest
                // survived.
                dev.Store("B1,03,04", "5,2,1.5,2.5,1,7");   // type 5, reals 1.5 and 2.5, integer 7
                var iso = new ISO1745();
                iso.SetTcpIpParameter("127.0.0.1", (ushort)dev.Port);
                Assert.Equal(0, iso.OpenComport((short)PORTTYPES.TCPPORT));
                Func<byte, short, ISO1745READWRITE> at = (array, pos) => new ISO1745READWRITE { devType = DEVICETYPE.KS98, addr = 1, fbNr = 3, fNr = 4, code = 0xB1, Float_Int = array, pos = pos };
                // Float entry 1 (2.5) becomes 4.5 and integer entry 0 (7) becomes 9; positions
                // count from 0 within each array.
                Assert.Equal(0, iso.WriteData(new[] { at(ISO1745.IN_FLOAT_ARRAY, 1) }, new[] { 4.5f }, 1, ISO1745.ALIFBWRITE));
                Assert.Equal(0, iso.WriteData(new[] { at(ISO1745.IN_INT_ARRAY, 0) }, new[] { 9f }, 1, ISO1745.ALIFBWRITE));
                var v = new float[3];
                // One ALIFBREAD call fetches three entries of the same block, in descriptor order.
                Assert.Equal(0, iso.ReadData(new[] { at(ISO1745.IN_FLOAT_ARRAY, 0), at(ISO1745.IN_FLOAT_ARRAY, 1), at(ISO1745.IN_INT_ARRAY, 0) }, ref v, 3, ISO1745.ALIFBREAD, false));
                Assert.Equal(new[] { 1.5f, 4.5f, 9f }, v);
                Assert.Equal(0, iso.CloseComport());
            }
        }

        [Fact]
        public void Iso1745DeviceThatDoesNotAnswerGivesNoComm()
        {
            using (var dev = new Iso1745Device(silent: true))
            {
                // OpenComport without a Set...Parameter call, on the public address fields
                var iso = new ISO1745 { m_szIpAddress = "127.0.0.1", m_usTcpPort = (ushort)dev.Port, m_Timeout = 300 };
                // The TCP connect succeeds even though the device never answers, so only the read
                // runs into the timeout.
                Assert.Equal(0, iso.OpenComport((short)PORTTYPES.TCPPORT));
                var v = new float[1];
                // -7 is the result this test expects when m_Timeout passes with no reply.
                Assert.Equal(-7, iso.ReadData(new[] { IsoValue(7) }, ref v, 1, ISO1745.SINGLEREAD, false));
                iso.CloseComport();
            }
        }

        [Fact]
        public void ProfibusWritesAndReadsBackABatch()
        {
            var pb = new Profibus();
            pb.SetProfibusParameter(0, 0, 2000);
            pb.SetComParameter(41, 2, 50);
            Assert.Equal(0, pb.OpenComport());
            // (memory address, format, value): signed byte, int16 with one decimal, float
            var items = new[] { Tuple.Create((ushort)10, (short)0, -5f), Tuple.Create((ushort)20, (short)2, 123.4f), Tuple.Create((ushort)30, (short)6, 2.5f) };
            // Only format 2 gets NoDec 1, so 123.4 is carried as an int16 with one decimal; the
            // other two formats need none.
            var batch = items.Select(i => new PROFIBUSREADWRITE { usMemAddr = i.Item1, iFormat = i.Item2, NoDec = (short)(i.Item2 == 2 ? 1 : 0), ReadWrite = 1 }).ToArray();
            // Each item is written in its own call, and then all three are read in one batch call,
            // so the batch must handle each address and format separately.
            for (int k = 0; k < batch.Length; k++)
                Assert.Equal(0, pb.WriteData(new[] { batch[k] }, new[] { items[k].Item3 }, 1));
            var v = new float[3];
            Assert.Equal(0, pb.ReadData(batch, ref v, 3, false));
            Assert.Equal(items.Select(i => i.Item3).ToArray(), v);
            // int32 with two decimals comes back as written
            var int32 = new[] { new PROFIBUSREADWRITE { usMemAddr = 40, iFormat = 4, NoDec = 2, ReadWrite = 1 } };
            Assert.Equal(0, pb.WriteData(int32, new[] { -12.34f }, 1));
            Assert.Equal(0, pb.ReadData(int32, ref v, 1, false));
            // Checked to three decimals because -12.34 has no exact float form.
            Assert.Equal(-12.34f, v[0], 3);
            // a one-byte value in swapped memory (memory format 1), signed and unsigned
            float one = 0;
            // The same byte 0xFB reads as -5 when signed and 251 when unsigned; the two calls
            // differ only in their fourth and sixth arguments.
            Assert.Equal(0, IFCUTILS.ExtractValueFromArray(new byte[] { 0xFB }, 1, ref one, 0, 1, 0));
            Assert.Equal(-5f, one);
            Assert.Equal(0, IFCUTILS.ExtractValueFromArray(new byte[] { 0xFB }, 1, ref one, 1, 1, 1));
            Assert.Equal(251f, one);
            // bit 3 of the word 0x00F0 set, then cleared through the same descriptor
            var word = new[] { new PROFIBUSREADWRITE { usMemAddr = 50, iFormat = 3, ReadWrite = 1 } };
            var bit = new[] { new PROFIBUSREADWRITE { usMemAddr = 50, iFormat = 3, ReadWrite = 1, bitNr = 3 } };
            // Format 3 holds 240. Setting bit 3 (mask 4) gives 244, and clearing it through the
            // same descriptor gives 240 again.
            Assert.Equal(0, pb.WriteData(word, new[] { 240f }, 1));
            Assert.Equal(0, pb.WriteData(bit, new[] { 1f }, 1));
            Assert.Equal(0, pb.ReadData(word, ref v, 1, false));
            Assert.Equal(244f, v[0]);
            Assert.Equal(0, pb.WriteData(bit, new[] { 0f }, 1));
            Assert.Equal(0, pb.ReadData(word, ref v, 1, false));
            Assert.Equal(240f, v[0]);
            // bit 16 of a signed word keeps its other bits: 0x00F0 becomes 0x80F0
            word[0].iFormat = bit[0].iFormat = 2;
            bit[0].bitNr = 16;
            Assert.Equal(0, pb.WriteData(bit, new[] { 1f }, 1));
            Assert.Equal(0, pb.ReadData(word, ref v, 1, false));
            Assert.Equal(-32528f, v[0]);
            Assert.Equal(0, pb.CloseComport());
        }

        [Fact]
        public void FtpListsDownloadsUploadsAndDeletes()
        {
            // A GUID without hyphens gives a fresh directory for each run.
            string dir = Path.Combine(Path.GetTempPath(), "veltaftp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "alpha");
            // 2000 empty files plus a.txt make a listing long enough to span many reads, and the
            // count checks that none are lost.
            for (int i = 0; i < 2000; i++) File.WriteAllText(Path.Combine(dir, "f" + i + ".txt"), "");
            int port = VeltaRenTestDevices.FreePort();
            // pyftpdlib serves dir on the loopback port. -w grants the write access that upload
            // and delete need, and -u and -P set the login.
            using (var server = VeltaRenTestDevices.Python(port, "-m", "pyftpdlib", "-i", "127.0.0.1", "-p", port.ToString(), "-w", "-d", dir, "-u", "root", "-P", "root"))
            try
            {
                var ftp = new FtpClass { FtpRootURL = "ftp://127.0.0.1:" + port + "/" };
                string[] list = ftp.List("");
                Assert.Contains(list, l => l.EndsWith("a.txt"));
                Assert.Equal(2001, list.Length);
                Assert.Equal(0, ftp.OpenDownload("a.txt"));
                var buf = new byte[100];
                // Download fills buf and returns the byte count, 5 for 'alpha'.
                int n = ftp.Download(buf);
                Assert.Equal(0, ftp.CloseDownload());
                Assert.Equal("alpha", Encoding.ASCII.GetString(buf, 0, n));
                Assert.Equal(0, ftp.OpenUpload(null, "b.txt"));
                // Only the first 4 of the 5 bytes are sent, so the file must hold 'beta'.
                Assert.Equal(0, ftp.Upload(Encoding.ASCII.GetBytes("beta!"), 4));
                Assert.Equal(0, ftp.CloseUpload());
                Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "b.txt")));
                Assert.Equal(0, ftp.DeleteFile("b.txt"));
                Assert.False(File.Exists(Path.Combine(dir, "b.txt")));
            }
            finally { server.Kill(); Directory.Delete(dir, true); }
        }
    }
}
