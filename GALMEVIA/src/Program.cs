using System;
using System.Diagnostics;
using System.Windows.Forms;
using TordeVel;

namespace GALMEVIA {
	static class Program {
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			bool allowMulti = false;

			if (args!=null && args.Length>0) {
				foreach (string str in args) {
					// The switch is case-insensitive and may appear anywhere among the arguments.
					if (str.ToUpper()=="/MULTI") {
						allowMulti = true;
						break;
					}
				}
			}

			if (!allowMulti) {
				// If the application is already running, quit the new one
				Process[] procs = Process.GetProcessesByName(Application.ProductName);
				if (procs!=null && procs.Length>1) {
					MessageBox.Show(Application.ProductName+" läuft bereits!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Only exceptions thrown on the UI thread during Run reach this handler; the error is
			// shown before it is logged.
			try {
				// Create the application's main frame and run it
				Application.Run(new GalmeViaMainForm());
			}
			catch (Exception exc) {
				MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				DebugInfo.AddMessageToLogFile(1, "(NI-PR1) Exception: "+exc.Message);
			}
		}
	}
}
