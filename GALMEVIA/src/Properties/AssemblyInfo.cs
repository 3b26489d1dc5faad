using System.Reflection;
using System.Runtime.InteropServices;

// ProductName is the process name the single-instance check looks for; the copyright is shown by About.
[assembly: AssemblyTitle("GALMEVIA")]
[assembly: AssemblyDescription("PELRAVEL-NICE runtime viewer")]
[assembly: AssemblyCompany("GarviLor Software GmbH")]
[assembly: AssemblyProduct("GALMEVIA")]
[assembly: AssemblyCopyright("Copyright © GarviLor Software GmbH")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
