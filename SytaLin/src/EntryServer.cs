using System;
using System.Runtime.InteropServices;

namespace SytaLin
{
    /// <summary>The entry class the OPC wrapper creates for the server's default ProgID.</summary>
    [ComVisible(true)]
    [ProgId("PELRAVEL.MSIOPCServerNICE")]
    [Guid("de8d4b4b-5b83-495e-97af-2bdfe40112d7")]
    public class MSIOPCServerNICE : OpcCom.Da.Wrapper.Server
    {
        public MSIOPCServerNICE()
        {
            IServer = new Server(true);
        }
    }

    /// <summary>The entry class the OPC client names.</summary>
    [ComVisible(true)]
    [ProgId("PELRAVEL.MSIOPCServerW")]
    [Guid("46f7c7e1-bc9d-48fb-a586-d1927786fa46")]
    public class MSIOPCServerW : OpcCom.Da.Wrapper.Server
    {
        public MSIOPCServerW()
        {
            IServer = new Server(true);
        }
    }
}
