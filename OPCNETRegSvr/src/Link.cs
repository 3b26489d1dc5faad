/*
 * Creates, checks and removes Windows shortcut (.lnk) files in a given folder or special folder,
 * writing them through the Windows Script Host shell object. Every method builds the shortcut path
 * the same way: the folder's full path, the last component of the link name, and ".lnk". Update
 * reports failures in a message box, while Create and Delete pass them to Output.ShowWriteMessage,
 * which can stay silent and also writes to a log file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IWshRuntimeLibrary;

namespace OPC_NET_RegSvr
{
	public class Link
	{
		public static bool Exists(string DirectoryPath, string LinkPathName)
		{
			DirectoryInfo di = new DirectoryInfo(DirectoryPath);
			FileInfo fi = new FileInfo(LinkPathName);
            // Only the name part of LinkPathName is kept, extension included: "C:\Apps\Tool.exe"
            // in folder "D:\Menu" gives "D:\Menu\Tool.exe.lnk".
            string linkFile = di.FullName + "\\" + fi.Name + ".lnk";
			FileInfo fi2 = new FileInfo(linkFile);

			return  fi2.Exists;
		}
		public static bool Exists(Environment.SpecialFolder folder, string LinkPathName)
		{
			return OPC_NET_RegSvr.Link.Exists(Environment.GetFolderPath(folder), LinkPathName);
		}
		public static void Update(Environment.SpecialFolder folder, string TargetPathName, string LinkPathName, bool install)
		{
			OPC_NET_RegSvr.Link.Update(Environment.GetFolderPath(folder), TargetPathName, LinkPathName, install);
		}
		public static void Update(string DirectoryPath, string TargetPathName, string LinkPathName, bool Create)
		{
			DirectoryInfo di = new DirectoryInfo(DirectoryPath);
			FileInfo fi = new FileInfo(LinkPathName);
			string linkFile  = di.FullName + "\\" + fi.Name + ".lnk";
			FileInfo fi2 = new FileInfo(linkFile);

			if (Create)
			{
				// An existing shortcut is left as it is, so its target is not changed.
				if (fi2.Exists) {return;}

				// Create the shell link
				try
				{
					WshShell shl = new WshShellClass();
					IWshShortcut sht = (IWshShortcut)shl.CreateShortcut(fi2.FullName);
					sht.TargetPath = TargetPathName;
					sht.Save();
				}
				catch
				{
					MessageBox.Show("Unable to create link in special directory: " + linkFile, "Shell Link Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				if (!fi2.Exists) {return;}

				// Delete existing link
				try
				{
					fi2.Delete();
				}
				catch
				{
					MessageBox.Show("Error deleting link in special directory: " + linkFile, "Shell Link Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		public static void Create(string LinkFolder, string[] TargetFiles, string[] LinkNames, string WorkingFolder, bool bSilent, string szLogFile)
		{
			// Holds the last path tried so the error message can name it; it stays empty when
			// creating the folder fails.
			string linkFile = "";
			// One try covers the whole loop, so the first failing shortcut stops the remaining
			// ones from being created.
			try
			{
				DirectoryInfo di = new DirectoryInfo(LinkFolder);
				if (!di.Exists) {di.Create();}

				// Pairs targets and names by index, stopping at the shorter array; a pair with an
				// empty entry is skipped.
				for (int i = 0; i < TargetFiles.Length && i < LinkNames.Length; i++)
				{
					if (string.IsNullOrEmpty(LinkNames[i]) || string.IsNullOrEmpty(TargetFiles[i])) { continue; }

					FileInfo fi = new FileInfo(LinkNames[i]);

					linkFile  = di.FullName + "\\" + fi.Name + ".lnk";
					FileInfo fi2 = new FileInfo(linkFile);

					if (!fi2.Exists)
					{
						WshShell shl = new WshShellClass();
						IWshShortcut sht = (IWshShortcut)shl.CreateShortcut(fi2.FullName);
						sht.TargetPath = TargetFiles[i];
						sht.WorkingDirectory = WorkingFolder;
						sht.Save();
					}
				}
			}
			catch (Exception ex)
			{
				Output.ShowWriteMessage(bSilent, new string[] { "Unable to create link in special directory: " + linkFile, string.Format("The following exception occurred: {0}", ex.Message) }, "Shell Link Error", szLogFile);
			}
		}
		public static void Delete(string LinkFolder, string[] LinkNames, bool bSilent, string szLogFile)
		{
			string linkFile = "";
			DirectoryInfo di = new DirectoryInfo(LinkFolder);

			bool bRemoveFolder;
			for (int i = 0; i < LinkNames.Length; i++)
			{
				// Each name has its own try, so one failure is logged and the remaining names are
				// still processed.
				try
				{
					if (string.IsNullOrEmpty(LinkNames[i])) { continue; }

					FileInfo fi = new FileInfo(LinkNames[i]);
					linkFile = di.FullName + "\\" + fi.Name + ".lnk";

					FileInfo fi2 = new FileInfo(linkFile);
					if (!fi2.Exists) { continue; }
					fi2.Delete();

					bRemoveFolder = true;
					// A folder whose path contains AUTOSTART or AUTORUN, in any letter case, is
					// never removed, even when empty.
					if (di.FullName.ToUpper().IndexOf("AUTOSTART") != -1) { bRemoveFolder = false; }
					if (di.FullName.ToUpper().IndexOf("AUTORUN") != -1) { bRemoveFolder = false; }
					if (!bRemoveFolder) { continue; }

					FileInfo[] files = di.GetFiles();
					if (files != null && files.Length > 0) { continue; }

					DirectoryInfo[] dirs = di.GetDirectories();
					if (dirs != null && dirs.Length > 0) { continue; }

					// Reached only when the folder has no files and no subfolders left after this
					// deletion.
					di.Delete();
				}
				catch (Exception ex)
				{
					Output.ShowWriteMessage(bSilent, new string[] { "Error deleting link in special directory: " + linkFile + " ; " + ex.Message, string.Format("The following exception occurred: {0}", ex.Message) }, "Shell Link Error", szLogFile);
				}
			}
		}
	}
}
