// Stand-in for Windows' scripting COM library (IWshRuntimeLibrary), which is not on these machines.
// Only what OPCNETRegSvr's Link class calls: CreateShortcut and an IWshShortcut that Save() writes as a
// plain text shortcut file holding its target and working folder.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }

        class WshShortcut : IWshShortcut
        {
            public WshShortcut(string fullName) { FullName = fullName; }
            public string FullName { get; private set; }
            public string TargetPath { get; set; }
            public string WorkingDirectory { get; set; }

            public void Save()
            {
                File.WriteAllLines(FullName, new[] { "TargetPath=" + TargetPath, "WorkingDirectory=" + WorkingDirectory });
            }
        }
    }
}
