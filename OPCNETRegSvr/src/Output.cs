/*
 * Shows the first message in an error dialog unless silent, and appends every message as a line to
 * the log file. With no messages or no log path it does nothing, and any exception is swallowed.
 */
using System.Windows.Forms;
using System.IO;

namespace OPC_NET_RegSvr
{
	public class Output
	{
		public static void ShowWriteMessage(bool bSilent, string[] szMessages, string szCaption, string szLogFile)
		{
			try
			{
				if (szMessages == null || szMessages.Length < 1) { return ; }
				if (string.IsNullOrEmpty(szLogFile)) { return ; }

				if (!bSilent) { MessageBox.Show(szMessages[0], szCaption, MessageBoxButtons.OK, MessageBoxIcon.Error); }

				StreamWriter sw = File.AppendText(szLogFile);
				foreach (string OneItem in szMessages) { sw.WriteLine(OneItem); }
				sw.Close();
			}
			catch { }
		}
	}
}
