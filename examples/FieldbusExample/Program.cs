using System;
using System.Globalization;
using VeltaRen;

namespace FieldbusExample
{
    /// <summary>
    /// VeltaRen's one short example: writes a value to a Modbus TCP holding register (unit 1,
    /// register 10, one decimal) and to an ISO 1745 value (address 1, code 7, block 3, function 4),
    /// then reads both back.
    /// Usage: FieldbusExample modbus-host:port iso1745-host:port [value]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: FieldbusExample modbus-host:port iso1745-host:port [value]");
                return 2;
            }
            // The value is parsed in the invariant culture, so "12.5" reads the same in every
            // locale; text that is not a number throws here.
            float value = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 12.5f;
            // Each endpoint must be host:port with exactly one colon. A missing port fails at the
            // UInt16.Parse below.
            string[] mb = args[0].Split(':'), iso = args[1].Split(':');
            float[] read = new float[1];

            Modbus modbus = new Modbus();
            modbus.SetTcpIpParameter(mb[0], UInt16.Parse(mb[1]));
            // Function 3 reads holding registers and function 6 writes a single register, as in
            // the Modbus standard.
            READWRITE reg = new READWRITE { addr = 1, rFunc = 3, wFunc = 6, memAddr = 10, noWords = 1, iFormat = 1, NoDec = 1 };
            long rc = modbus.OpenComport(1);
            // Each step runs only after the previous one returned 0, so rc holds the first nonzero
            // code.
            if (rc == 0) rc = modbus.WriteData(reg, value);
            if (rc == 0) rc = modbus.ReadData(reg, ref read, 1, false);
            modbus.CloseComport();
            Console.WriteLine("Modbus TCP register 10: rc {0}, value {1}", rc, read[0]);
            // The Modbus result is kept here because rc is reused for the ISO 1745 calls.
            long rcMb = rc;

            ISO1745 iso1745 = new ISO1745();
            iso1745.SetTcpIpParameter(iso[0], UInt16.Parse(iso[1]));
            ISO1745READWRITE[] item = { new ISO1745READWRITE { devType = DEVICETYPE.KS98, addr = 1, code = 7, fbNr = 3, fNr = 4 } };
            // Cleared so that a failed ISO 1745 read prints 0 rather than the Modbus value.
            read[0] = 0;
            rc = iso1745.OpenComport((short)PORTTYPES.TCPPORT);
            if (rc == 0) rc = iso1745.WriteData(item, new float[] { value }, 1, ISO1745.ALIREALWRITE);
            if (rc == 0) rc = iso1745.ReadData(item, ref read, 1, ISO1745.SINGLEREAD, false);
            iso1745.CloseComport();
            Console.WriteLine("ISO 1745 code 7: rc {0}, value {1}", rc, read[0]);
            // The exit code is 0 only when both exchanges returned 0, 1 when either failed, and 2
            // for usage.
            return rcMb == 0 && rc == 0 ? 0 : 1;
        }
    }
}
