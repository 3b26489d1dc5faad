/*
 * Strips the executable's own name off the raw process command line and splits the rest into
 * tokens, which are read as switches and a file path. Depending on the switches, it creates a
 * folder, creates or deletes shortcut files through Link, or loads a .NET assembly and registers
 * or unregisters its COM-visible types with RegistrationServices. Each outcome and error is passed
 * to Output.ShowWriteMessage along with the silent flag and a log path next to the executable.
 * Folder and link work returns before any assembly is loaded, so each run does only one of the two
 * kinds of work. The form only hosts the static Main.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

namespace OPC_NET_RegSvr
{
    /// <summary>
    /// Summary description for RegisterServers.
    /// </summary>
    public class RegisterServers : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public RegisterServers()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // When disposing is true, the designer's component container is released; the base
            // call runs in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300,300);
            this.Text = "Form1";
        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // variables for working with the commandline
            bool bSilent = false;
            // Registering is the default, so a bare path registers; /u switches to unregistering
            // and a later /r switches back.
            bool bRegister = true;
            bool bCreateFolder = false;
            bool bCreateLink = false;
            bool bDeleteLink = false;
            bool bDebug = false;
            string szServerFileName = "";
            string szLogFile = Application.StartupPath + "\\MSIRegServer.log";
            string szOriginalCommandLine = System.Environment.CommandLine;
            string szComandLine = szOriginalCommandLine;
            string szLnkFile = "";
            // Both arrays have four slots, but only /T1–/T3 and /LN1–/LN3 fill slots 0 to 2, so
            // slot 3 and any switch not given stay null when handed to Link.
            string[] szTargetLnk = new string[4];
            string[] szTargetLnkLink = new string[4];
            string szWorkingFolder = "";
            string szDefaultFolder = "";

            // Both searched patterns are five characters long, so the cut at exePos + 5 works for
            // both. For example, "C:\x\Reg.exe" /s a.dll becomes " /s a.dll". If neither pattern
            // matches, the whole line is tokenized, including the executable name.
            int exePos = szComandLine.IndexOf(".exe\"");

            if (exePos == -1)
            {
                exePos = szComandLine.IndexOf(".exe ");
            }

            if (exePos != -1)
            {
                szComandLine = szComandLine.Substring(exePos + 5);
            }

            // analyze command line for RegSrv arguments
            string[] args = ExtractArgsFromComandLine(szComandLine, true);
            // ExtractArgsFromComandLine returns null when it finds no tokens, which the null test
            // turns into an empty loop.
            for (int i = 0; args != null && i < args.Length; i++)
            {
                // Switches are recognized only until the first non-switch token. After that, every
                // token is joined back with a single space, so an unquoted path such as C:\My
                // Servers\a.dll, split into "C:\My" and "Servers\a.dll", is rebuilt whole.
                if (szServerFileName.Length == 0)
                {
                    if (args[i] == "/s")
                    {
                        bSilent = true;
                    }
                    else if (args[i] == "/u")
                    {
                        bRegister = false;
                    }
                    else if (args[i] == "/r")
                    {
                        bRegister = true;
                    }
                    else if (args[i] == "/Deb")
                    {
                        bDebug = true;
                    }
                    else if (args[i] == "/CF")
                    {
                        bCreateFolder = true;
                    }
                    else if (args[i] == "/CLnk")
                    {
                        bCreateLink = true;
                    }
                    else if (args[i] == "/DLnk")
                    {
                        bDeleteLink = true;
                    }
                    else if (args[i].IndexOf("/F:") != -1)
                    {
                        // The Substring offset is the prefix length, so "/F:C:\Data" yields
                        // "C:\Data"; the four-letter prefixes use 4 and the /LN prefixes use 5.
                        szDefaultFolder = args[i].Substring(3);
                    }
                    else if (args[i].IndexOf("/LF:") != -1)
                    {
                        szLnkFile = args[i].Substring(4);
                    }
                    else if (args[i].IndexOf("/WF:") != -1)
                    {
                        szWorkingFolder = args[i].Substring(4);
                    }
                    else if (args[i].IndexOf("/T1:") != -1)
                    {
                        szTargetLnk[0] = args[i].Substring(4);
                    }
                    else if (args[i].IndexOf("/T2:") != -1)
                    {
                        szTargetLnk[1] = args[i].Substring(4);
                    }
                    else if (args[i].IndexOf("/T3:") != -1)
                    {
                        szTargetLnk[2] = args[i].Substring(4);
                    }
                    else if (args[i].IndexOf("/LN1:") != -1)
                    {
                        szTargetLnkLink[0] = args[i].Substring(5);
                    }
                    else if (args[i].IndexOf("/LN2:") != -1)
                    {
                        szTargetLnkLink[1] = args[i].Substring(5);
                    }
                    else if (args[i].IndexOf("/LN3:") != -1)
                    {
                        szTargetLnkLink[2] = args[i].Substring(5);
                    }
                    else
                    {
                        szServerFileName += args[i];
                    }
                }
                else
                {
                    szServerFileName += " " + args[i];
                }
            }

            if (bDebug)
            {
                // The tokens are logged with the silent argument fixed to true, whatever /s said.
                Output.ShowWriteMessage(true, args, "", szLogFile);
            }

            // work with link
            if (bCreateFolder || bCreateLink || bDeleteLink)
            {
                // Only one action runs, chosen in the order /CF, /CLnk, /DLnk. Any exception is
                // reported, and Main then returns without touching an assembly.
                try
                {
                    // The Exists check skips creation for a folder that is already there;
                    // CreateDirectory also builds any missing parent folders.
                    if (bCreateFolder)
                    {
                        // create folders
                        if (System.IO.Directory.Exists(szDefaultFolder) == false)
                        {
                            System.IO.Directory.CreateDirectory(szDefaultFolder);
                        }
                    }
                    else if (bCreateLink)
                    {
                        if (bDebug)
                        {
                            Output.ShowWriteMessage(true, szTargetLnkLink, "", szLogFile);
                            Output.ShowWriteMessage(true, szTargetLnk, "", szLogFile);
                        }
                        // create link files
                        Link.Create(szLnkFile,
                            szTargetLnk,
                            szTargetLnkLink,
                            szWorkingFolder,
                            bSilent,
                            szLogFile);
                    }
                    else if (bDeleteLink)
                    {
                        if (bDebug)
                        {
                            Output.ShowWriteMessage(true, szTargetLnkLink, "", szLogFile);
                            Output.ShowWriteMessage(true, szTargetLnk, "", szLogFile);
                        }
                        // delete link files
                        Link.Delete(szLnkFile,
                            szTargetLnkLink,
                            bSilent,
                            szLogFile);
                    }
                }
                catch (Exception e)
                {
                    string[] msg = new string[] { string.Format("The following exception occurred:\r\n\r\n{0}", e.Message) };
                    Output.ShowWriteMessage(bSilent, msg, "Exception", szLogFile);
                }
                // This return comes whether the folder or link work succeeded or failed.
                return;
            }

            // An empty name or a missing file stops the run; the original command line is shown so
            // the parsing can be checked.
            if (szServerFileName.Length == 0 || !System.IO.File.Exists(szServerFileName))
            {
                string[] msg = new string[] { string.Format("File '{0}' does not exist.\r\n\r\nCommandLine: {1}", szServerFileName, szOriginalCommandLine) };
                Output.ShowWriteMessage(bSilent, msg, "Error", szLogFile);
                return;
            }

            Assembly asm = null;
            RegistrationServices rs = null;
            string szRegistered = "";
            Type[] types = null;

            try
            {
                // load the .NET-DLL into our AppDomain
                asm = Assembly.LoadFrom(szServerFileName);

                // create registration service
                rs = new RegistrationServices();

                // get the progIds of the registered types
                szRegistered = "";
                // ProgIds and GUIDs are gathered before registering so the final message can list
                // them. Guid.ToString() gives no braces, so the doubled braces in the format add
                // literal ones, giving lines like "ProgId<tab>{guid}".
                types = rs.GetRegistrableTypesInAssembly(asm);
                foreach (Type t in types)
                {
                    string szProgId = rs.GetProgIdForType(t);
                    string szGuid = t.GUID.ToString();
                    szRegistered += string.Format("{0}\t{{{1}}}\r\n", szProgId, szGuid);
                }

                // register or unregister the assembly
                if (bRegister)
                {
                    // SetCodeBase records the assembly's file location in the registry, so COM
                    // clients can load it from its own folder. A false result from
                    // RegisterAssembly or UnregisterAssembly is reported as a failure and ends the
                    // run.
                    if (rs.RegisterAssembly(
                        asm,
                        AssemblyRegistrationFlags.SetCodeBase) == false)
                    {
                        string[] msg = new string[] { string.Format("Register types in '{0}' failed.", szServerFileName) };
                        Output.ShowWriteMessage(bSilent, msg, "Error", szLogFile);
                        return;
                    }
                }
                else
                {
                    if (rs.UnregisterAssembly(asm) == false)
                    {
                        string[] msg = new string[] { string.Format("Unregister types in '{0}' failed.", szServerFileName) };
                        Output.ShowWriteMessage(bSilent, msg, "Error", szLogFile);
                        return;
                    }
                }

                // szRegistered already ends each entry with a line break, so the list follows the
                // sentence directly.
                string[] ok = new string[] { string.Format("The following types were {0} successfully: {1}", bRegister ? "registered" : "unregistered", szRegistered) };
                Output.ShowWriteMessage(bSilent, ok, "Error", szLogFile);
            }
            catch (Exception e)
            {
                // Load, reflection and registry errors from anywhere in the try block all end here
                // with only the exception message.
                string[] msg = new string[] { string.Format("The following exception occurred:\r\n\r\n{0}", e.Message) };
                Output.ShowWriteMessage(bSilent, msg, "Exception", szLogFile);
            }
        }

        /// <summary>
        /// Splits on blanks outside double quotes. A quote only toggles the quoted state: a closing
        /// quote ends the token, but an opening one does not start a new one. So a"b c" gives the
        /// single token "ab c", and "" gives nothing. The silent flag only suppresses the exception
        /// message box.
        /// </summary>
        private static string[] ExtractArgsFromComandLine(string szComandLine, bool silent)
        {
            System.Collections.ArrayList vtArg = new System.Collections.ArrayList();
            string[] sArguments = null;
            bool bQuot = false; // inside a string
            string sTemp = ""; // current argument

            try
            {
                // The added blank flushes the final unquoted token. Text after an unclosed quote
                // never reaches a flush and is dropped.
                string szCmdLine = szComandLine + " "; // adds a blank so that the last letter is always recognized

                foreach (char ch in szCmdLine)
                {
                    if (ch == '\"') // handling quots
                    {
                        if (bQuot) // if we are inside an argument
                        {
                            bQuot = false; // end of argument found

                            // Empty tokens from repeated blanks or adjacent quotes are never
                            // added.
                            if (string.IsNullOrEmpty(sTemp) == false)
                            {
                                vtArg.Add(sTemp);
                            }

                            sTemp = "";
                        }
                        else
                        {
                            bQuot = true; // start of argument found
                        }
                    }
                    else if (ch == ' ' && !bQuot) // handling whitespaces
                    {
                        if (string.IsNullOrEmpty(sTemp) == false)
                        {
                            vtArg.Add(sTemp);
                        }

                        sTemp = "";
                    }
                    else
                    {
                        sTemp += ch;
                    }
                }

                // The ArrayList is copied into a string array only when at least one token was
                // found.
                if (vtArg != null && vtArg.Count > 0)
                {
                    sArguments = new string[vtArg.Count];

                    int iArgC = 0;
                    foreach (String s in vtArg)
                    {
                        sArguments[iArgC++] = s;
                    }
                    return sArguments;
                }
            }
            catch (Exception e)
            {
                if (silent == false)
                {
                    MessageBox.Show(string.Format("The following exception occurred:\r\n\r\n{0}", e.Message));
                }
            }

            // Null means either no tokens or a caught exception; callers cannot tell the two
            // apart.
            return null;
        }
    }
}
