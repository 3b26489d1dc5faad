using System;
using System.Collections.Generic;
using Opc;
using Opc.Da;
using TordeVel;

namespace OpcServerExample
{
    /// <summary>
    /// Connects to the OPC server named in the configuration, browses its address space, reads the
    /// items named on the command line and writes the item=value pairs, printing what comes back.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            GENERALDATACONFIG gd = new GENERALDATACONFIG();
            string url = "opcda://localhost/PELRAVEL.MSIOPCServerNICE/{de8d4b4b-5b83-495e-97af-2bdfe40112d7}";
            ProgramConfig pc = new ProgramConfig();
            if (pc.Open(AppDomain.CurrentDomain.BaseDirectory.Replace('/', '\\') + "\\PELRAVEL-NICE.Config.xml") && pc.ReadGeneralConfiguration(ref gd) && !String.IsNullOrEmpty(gd.ProgID_URL))
                url = gd.ProgID_URL.IndexOf("://") == -1 ? UrlScheme.OPCDA + "://localhost/" + gd.ProgID_URL : gd.ProgID_URL;   // as the viewer does

            Opc.Da.Server server = new Opc.Da.Server(new OpcCom.Factory(), new URL(url));
            // Connect is outside the try, so a failed connect throws without calling Disconnect.
            server.Connect();
            try
            {
                Console.WriteLine("Server: " + url + " (" + server.GetStatus().ServerState + ")");
                // A null item identifier starts the browse at the root of the address space.
                Browse(server, null, "");

                List<Item> reads = new List<Item>();
                List<ItemValue> writes = new List<ItemValue>();
                foreach (string arg in args)
                {
                    // Only the first '=' splits, so a value may itself contain '='. An argument
                    // without '=' is read, and "name=" writes an empty string.
                    int eq = arg.IndexOf('=');
                    if (eq < 0) reads.Add(new Item { ItemName = arg });
                    else
                    {
                        // A number is written as a number (the server converts text in its own locale).
                        double number;
                        string text = arg.Substring(eq + 1);
                        writes.Add(new ItemValue(arg.Substring(0, eq)) { Value = Double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? (object)number : text });
                    }
                }
                // Writes go before reads, so an item named in both is read back after the write.
                if (writes.Count > 0)
                    foreach (IdentifiedResult r in server.Write(writes.ToArray()))
                        Console.WriteLine("write " + r.ItemName + ": " + r.ResultID);
                if (reads.Count > 0)
                    foreach (ItemValueResult r in server.Read(reads.ToArray()))
                        Console.WriteLine("read " + r.ItemName + " = " + r.Value + " (" + r.Quality + ", " + r.ResultID + ")");
            }
            finally
            {
                server.Disconnect();
            }
            // Always 0; failures appear only in the printed result IDs.
            return 0;
        }

        static void Browse(Opc.Da.Server server, ItemIdentifier itemID, string indent)
        {
            BrowsePosition position;
            foreach (BrowseElement e in server.Browse(itemID, new BrowseFilters(), out position))
            {
                Console.WriteLine(indent + e.Name + (e.IsItem ? "  [" + e.ItemName + "]" : ""));
                // Recurses into every branch, indenting two more spaces per level.
                if (e.HasChildren) Browse(server, new ItemIdentifier(e.ItemName), indent + "  ");
            }
        }
    }
}
