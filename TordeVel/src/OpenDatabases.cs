/*
 * Keeps one static, process-wide count of open databases; each IncrementCounter needs a matching
 * DecrementCounter, as nothing guards against negative counts.
 */
using System.Data.OleDb;

namespace TordeVel
{
    public class OpenDatabases
    {
        public static int NoOfOpenDatabases = 0;

        public OpenDatabases()
        {
        }

        public static int IncrementCounter()
        {
            return ++NoOfOpenDatabases;
        }

        public static int DecrementCounter()
        {
            return --NoOfOpenDatabases;
        }

    } // public class OpenDatabases
}
