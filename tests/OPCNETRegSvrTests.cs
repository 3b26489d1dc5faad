using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    // Runs OPCNETRegSvr.exe as the installer does, so that RegisterServers.Main parses the real command line.
    public class OPCNETRegSvrTests
    {
        static readonly string Exe = typeof(OPC_NET_RegSvr.Link).Assembly.Location;
        static readonly string Log = Path.Combine(Path.GetDirectoryName(Exe), "MSIRegServer.log");

        static void Run(string args)
        {
            // The exe path is quoted so a folder with spaces stays one argument; args go in
            // unchanged, so each test's switches reach Main exactly as the installer would pass
            // them.
            var psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args) { UseShellExecute = false };
            // The tool builds paths with '\'; MONO_IOMAP=all lets Mono resolve them against the
            // real file system.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // A hanging tool fails the test after 60 s instead of blocking the run. The exit code
            // is not checked; each test judges by what the tool left on disk or in the log.
            using (var p = Process.Start(psi)) { Assert.True(p.WaitForExit(60000)); }
        }

        static string NewDir()
        {
            // The "N" format gives 32 hex digits without dashes, so each call names a fresh folder
            // that does not exist yet.
            return Path.Combine(Path.GetTempPath(), "regsvr" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void CreateFolderKeepsTheWholePath()
        {
            string dir = NewDir();
            Run("/s /CF /F:" + dir);
            Assert.True(Directory.Exists(dir));
            // The delete is not recursive, so it throws if the tool created anything inside the
            // folder.
            Directory.Delete(dir);
        }

        [Fact]
        public void CreateLinkThenDeleteLinksPastAMissingOne()
        {
            string dir = NewDir();
            // /T1 and /LN1 pair by their index: link 1 is named Tool and points at
            // /usr/bin/target.
            Run("/s /CLnk /LF:" + dir + " /T1:/usr/bin/target /LN1:Tool /WF:/tmp");
            string link = Path.Combine(dir, "Tool.lnk");
            Assert.Equal(new[] { "TargetPath=/usr/bin/target", "WorkingDirectory=/tmp" }, File.ReadAllLines(link));

            // Link 1 was never created, so the delete only reaches Tool if a missing link does not
            // end the loop.
            Run("/s /DLnk /LF:" + dir + " /LN1:Missing /LN2:Tool");
            Assert.False(File.Exists(link));
            // Once its last link is gone, the link folder itself is removed.
            Assert.False(Directory.Exists(dir));
        }

        [Fact]
        public void RegistrationAttemptIsLogged()
        {
            using (new KeptFiles(Log))
            {
                // The log may already hold earlier runs; only the text past its old length belongs
                // to this run.
                long before = File.Exists(Log) ? new FileInfo(Log).Length : 0;
                Run("/s \"" + typeof(VeltaRen.Modbus).Assembly.Location + "\"");
                string added = File.ReadAllText(Log).Substring((int)before);
                Assert.Contains("The following exception occurred:", added);

                // The name starts with '/', like a switch, yet it must be taken as a file and
                // reported as missing.
                Run("/s /nofile.dll");
                Assert.Contains("File '/nofile.dll' does not exist.", File.ReadAllText(Log));
            }
        }
    }
}
