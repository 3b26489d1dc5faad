/*
 * Writes timestamped, type-tagged lines to a log file and, for software types other than the four
 * service names, also to a message file in a MSG subfolder, and reads them back filtered by time
 * and type. The constructor sets the static paths, software type and output mode that every static
 * method uses, so it must run before any of them. Each written entry starts with "[ dd.MM.yyyy
 * HH:mm:ss.fffffff ] " and a tag such as "[E] ", and dashed separator lines are written through
 * Log. The readers seek to a remembered byte offset and pass lines to ReadLog, which picks lines
 * by time and tag. Exceptions are caught in each public method: writers print the message to the
 * console and readers return it as text.
 */
using System;
using System.IO;
using System.Collections;

namespace TordeVel
{
	public class DebugInfo
	{
		/// <summary>
		/// Full path of the log file, shared by all instances; GetAndSetFilePath recomputes it only
		/// while it is null or lacks ".log".
		/// </summary>
		private static string			m_File = null;
		private static string			m_Path = null;
		/// <summary>
		/// Compared with the four service names to decide whether the message file is written at
		/// all.
		/// </summary>
		private static string			m_SoftwareType;
		/// <summary>
		/// Byte offset where the next GetLastMessageFromLogFile call starts reading; 0 makes that
		/// call start 1000 bytes before the file end.
		/// </summary>
		private static long				m_lastReadPos = 0;
		/// <summary>
		/// Same as m_lastReadPos but for the message file, with a 100000-byte window and a reset
		/// through bInit.
		/// </summary>
		private static long				m_lastMessageReadPos = 0;
		/// <summary>
		/// Bit mask of DBG_OUTPUT_* flags; a message reaches the log file only if its type shares a
		/// bit with this mask.
		/// </summary>
		private static int				m_OutputMode = 0;
		/// <summary>
		/// Path of the message file, set only by the constructor for non-service software types.
		/// </summary>
		private static string			m_MsgFile = null;
		/// <summary>
		/// Set by the constructor from the first "HW-DBG: " number found in the first 20 lines of
		/// an existing log file.
		/// </summary>
		public		long				m_LastCheckTicks = 0;
		private		ArrayList			lastMessages = new ArrayList();

		/// <summary>Message types, as output bits (Definitions).</summary>
		public class DBG_LEVEL
		{
			public const short ACCESS_VIOLATION = Definitions.DBG_OUTPUT_ERROR;
			public const short ALL = 0x7F;
		}
		public class MessageType { public const short ERRORS = Definitions.DBG_OUTPUT_ERROR; }
		/// <summary>
		/// Sets the shared static state: message file path first, then the log file path, then
		/// optionally truncates the log file when bAppend is false.
		/// </summary>
		public DebugInfo(string DebugFileName, 
			string szPath, 
			string szSoftwareType,		//this is for checking the NT-SERVICE version
			int OutputMode,			//on, off
			bool bAppend)
		{
			try
			{
				//always store the messages, either in a message-file or in a log-file.
				//reset filepath of both files
				m_File = null;
				m_Path = szPath;
				m_SoftwareType = szSoftwareType;
				m_OutputMode = OutputMode;
				//message-file: ..\MSG\Message.log
				if(m_SoftwareType != "MSIOPCSERVER_RENNEDOR" 
					&& m_SoftwareType != "MSIOPCSERVER" 
					&& m_SoftwareType != "MSIOPCSERVER_RENNEDOR_X" 
					&& m_SoftwareType != "MSIOPCSERVER_X" 
					)
				{//i am not the service version
					// With m_File null, this sets m_File to szPath\MSG\Message.log and m_Path to
					// szPath\MSG for a plain folder path.
					GetAndSetFilePath("Message.log", szPath+"\\MSG", m_SoftwareType);
					//only if it doesnt exist create a new one
					if(!Directory.Exists(m_Path))
					{
						Directory.CreateDirectory(m_Path);
					}
					// The path is moved to m_MsgFile and both fields cleared, otherwise the next
					// GetAndSetFilePath would keep Message.log because it contains ".log".
					m_MsgFile = m_File;
					m_File = null;
					m_Path = null;
				}
				//don't store the messages in a log-file?
				if((OutputMode & (Definitions.DBG_OUTPUT_ERROR | Definitions.DBG_OUTPUT_DEBUG | Definitions.DBG_OUTPUT_INFO | Definitions.DBG_OUTPUT_WARN)) == 0)
				{
					// Returning here leaves m_File unset when none of the four text output bits is
					// on.
					return;
				}
		
				// Resolves the log file from DebugFileName and szPath.
				GetAndSetFilePath(DebugFileName, szPath, m_SoftwareType);

				//check last time and set m_LastCheckTicks
				try
				{
					if(File.Exists(m_File))
					{
						//Test reading a message in order to provide the m_LastCheckTicks
						StreamReader sr= File.OpenText(m_File);
						string sLine;
						int count = 0, position;
						position = -1;
						// The count test runs after ReadLine, so at most 20 lines are examined.
						while((sLine = sr.ReadLine()) != null && count < 20)
						{
							position = sLine.IndexOf("HW-DBG: ");
							if (position != -1)
							{
								// Skips the 8 characters of "HW-DBG: "; for "(HW-DBG: 123456 )"
								// this gives "123456 )", which is cut at ")" and trimmed to
								// 123456.
								string sHWTicksBuf = sLine.Substring(position + 8);
								position = sHWTicksBuf.IndexOf(")");
								if (position != -1)
								{
									sHWTicksBuf = sHWTicksBuf.Substring(0, position);
									sHWTicksBuf = sHWTicksBuf.Trim();
									// A value that is not a decimal number throws into the empty
									// catch below, so the constructor still goes on to the
									// truncation step.
									Int64 i64check = Convert.ToInt64(sHWTicksBuf, 10);
									m_LastCheckTicks = i64check;
									break;
								}
							}
							++count;
						}
						sr.Close();
					}
				}
				catch
				{
				}
				
				// Opening with append false empties an existing log file or creates a new one.
				if (bAppend == false)
				{
					//create or delete log-file on start....
					StreamWriter sw = new StreamWriter(m_File, false);
					sw.Close();
				}
			}
            catch { }
		}

		public static void AddMessageToLogFile(short MessageType, string logMessage)
		{
			// Stamps the message with the current clock time.
			DebugInfo.AddMessageToLogFile(MessageType, logMessage, HighResClock.Now);
		}
		/// <summary>
		/// Writes to the message file first, independent of the output mode, and then to the log
		/// file if the type passes the mode mask.
		/// </summary>
		public static void AddMessageToLogFile(
                short MessageType, 
                string logMessage, 
                System.DateTime dtOfMessage)
		{
            try{
                if(m_SoftwareType != "MSIOPCSERVER_RENNEDOR" 
                    && m_SoftwareType != "MSIOPCSERVER" 
                    && m_SoftwareType != "MSIOPCSERVER_RENNEDOR_X" 
                    && m_SoftwareType != "MSIOPCSERVER_X" 
                    )
                {
                    AddMessageToMessageFile(MessageType, logMessage);
                }

                {
                    // Example: with mode ERROR|WARN, a DEBUG message gives 0 and is dropped from
                    // the log file, though it was already offered to the message file.
                    if((m_OutputMode&MessageType) == 0)
                    {
                        //don't write into file because output mode is off
                        return;
                    }

                    // Passing m_File as the name keeps the current path once it ends in ".log"; it
                    // only builds a path while m_File is still unset.
                    GetAndSetFilePath(m_File, m_Path, m_SoftwareType);
                    //now the log-file...
                    StreamWriter LW = System.IO.File.AppendText(m_File);

                    string szLogLine;
                    string szChar = "[U] ";
                    // The three thread types share the "[T] " tag; any other type is written as
                    // "[U] ".
                    switch(MessageType)
                    {
                        case Definitions.DBG_OUTPUT_DEBUG: szChar = "[D] "; break;
                        case Definitions.DBG_OUTPUT_ERROR: szChar = "[E] "; break;
                        case Definitions.DBG_OUTPUT_INFO: szChar = "[I] "; break;
                        case Definitions.DBG_OUTPUT_WARN: szChar = "[W] "; break;
                        case Definitions.DBG_OUTPUT_THREAD: 
                        case Definitions.DBG_OUTPUT_THREAD_WAIT:
                        case Definitions.DBG_OUTPUT_THREAD_INFO:
                            szChar = "[T] "; break;
                        default: szChar = "[U] "; break;
                    }

                    if(szChar != null && szChar.Length > 0)
                    {
                        // MinValue stands for "no time given", so the current time is used.
                        if(dtOfMessage == DateTime.MinValue)
                        {
                            szLogLine = "[ " + HighResClock.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] "+ szChar;
                        }
                        else
                        {
                            szLogLine = "[ " + dtOfMessage.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] "+ szChar;
                        }
                        //split with '\'!
                        string[] szPartArray = logMessage.Split(new char[] {'\\'});
                        int i = 0;
	                    // A message containing ":\", such as a drive path, is written whole as one
	                    // entry so the path is not split at its backslashes.
	                    if(logMessage.IndexOf(":\\") != -1)
	                    {
                            szLogLine += logMessage;
                            DebugInfo.Log(szLogLine, LW, true);
	                    }
	                    else
	                    {
		                    // Each backslash-separated part gets its own line; later parts are
		                    // indented by 36 spaces instead of repeating the time and tag.
		                    foreach(string szPart in szPartArray)
		                    {
			                    if(i == 0)
			                    {
				                    szLogLine += szPart;
			                    }
			                    else
			                    {
				                    szLogLine = "                                    " + szPart;
			                    }
			                    // For "A\B\C", separators follow "A" and "C" but not "B"; a
			                    // message with no backslash gets exactly one separator.
			                    DebugInfo.Log(szLogLine, LW, (i == 0 || i == (szPartArray.Length - 1)) ? true : false);

			                    ++i;
		                    }
	                    }
                    }

                    LW.Close();
                }
            }
            catch(System.Exception excep)
            {
                System.Console.WriteLine(excep.Message);
            }
		}

        /// <summary>
        /// Batch form: writes every entry to the message file first, then opens the log file once
        /// and appends the entries whose types pass the mode mask.
        /// </summary>
        public static void AddMessageToLogFile(LOGGING[] log)
        {
            try
            {
                // Null or empty input returns before either file is touched.
                if(log == null || log.Length == 0)
                {
                    return;
                }
                int i;
                if(m_SoftwareType != "MSIOPCSERVER_RENNEDOR" 
                    && m_SoftwareType != "MSIOPCSERVER" 
                    && m_SoftwareType != "MSIOPCSERVER_RENNEDOR_X" 
                    && m_SoftwareType != "MSIOPCSERVER_X")
                {
                    for(i=0; i<log.Length; i++)
                    {
                        // AddMessageToMessageFile stamps the current time, so message-file lines
                        // carry the time of writing, not the entry's MsgTime.
                        AddMessageToMessageFile(log[i].Type, log[i].Message);
                    }
                }

                GetAndSetFilePath(m_File, m_Path, m_SoftwareType);
                //now the log-file...
                StreamWriter LW = System.IO.File.AppendText(m_File);

                for(int k=0; k<log.Length; k++)
                {
                    string szLogLine;
                    string szChar = "[U] ";

                    // Filtered per entry, so one batch can mix written and skipped types.
                    if(((m_OutputMode & log[k].Type) != 0))	//NOT when the message log is not required
                    {
                            switch(log[k].Type)
                        {
                            case Definitions.DBG_OUTPUT_DEBUG: szChar = "[D] "; break;
                            case Definitions.DBG_OUTPUT_ERROR: szChar = "[E] "; break;
                            case Definitions.DBG_OUTPUT_INFO: szChar = "[I] "; break;
                            case Definitions.DBG_OUTPUT_WARN: szChar = "[W] "; break;
                            case Definitions.DBG_OUTPUT_THREAD: 
                            case Definitions.DBG_OUTPUT_THREAD_WAIT: 
                            case Definitions.DBG_OUTPUT_THREAD_INFO:
                                szChar = "[T] "; break;
                            default: szChar = "[U] "; break;
                        }

                        if(szChar != null && szChar.Length > 0)
                        {
                            if(log[k].MsgTime == DateTime.MinValue)
                            {//should never be the case.... but you never know
                                szLogLine = "[ " + HighResClock.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] "+ szChar;
                            }
                            else
                            {
                                szLogLine = "[ " + log[k].MsgTime.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] "+ szChar;
                            }
                            //BUT split it with '\'!
                            string[] szPartArray = log[k].Message.Split(new char[] {'\\'});
                            int j = 0;
		                    // Same whole-or-split rule as the single-message form.
		                    if(log[k].Message.IndexOf(":\\") != -1)
		                    {
		                        szLogLine += log[k].Message;
                                DebugInfo.Log(szLogLine, LW, true);
		                    }
		                    else
		                    {
			                    foreach(string szPart in szPartArray)
			                    {
				                    if(j == 0)
				                    {
					                    szLogLine += szPart;
				                    }
				                    else
				                    {
					                    szLogLine = "                                    " + szPart;
				                    }
				                    DebugInfo.Log(szLogLine, LW, (j == 0 || j == (szPartArray.Length - 1)) ? true : false);

				                    ++j;
			                    }
		                    }
                        }
                    }
                }

                LW.Close();
            }
            catch(System.Exception excep)
            {
                System.Console.WriteLine(excep.Message);
            }
        }

		/// <summary>
		/// Skips service types and DEBUG messages; only ERROR, INFO and WARN produce lines, always
		/// stamped with the current time.
		/// </summary>
		public static void AddMessageToMessageFile(short MessageType, string logMessage)
		{
			//only write in special message way for special message class (e.g. modbusdaserver, dcdaserver..)
			try{
					if(m_SoftwareType == "MSIOPCSERVER_RENNEDOR" 
                        || m_SoftwareType == "MSIOPCSERVER" 
                        || m_SoftwareType == "MSIOPCSERVER_RENNEDOR_X" 
                        || m_SoftwareType == "MSIOPCSERVER_X")
					{
						return;
					}
					if(MessageType == Definitions.DBG_OUTPUT_DEBUG)
					{
						return;
					}

					// The file is opened and closed even when the type then yields no tag and
					// nothing is written.
					StreamWriter MSG = System.IO.File.AppendText(m_MsgFile);

					string szLogLine;
					string szChar = "[U] ";
		            switch(MessageType)
					{
						case Definitions.DBG_OUTPUT_ERROR: szChar = "[E] "; break;
						case Definitions.DBG_OUTPUT_INFO: szChar = "[I] "; break;
						case Definitions.DBG_OUTPUT_WARN: szChar = "[W] "; break;
						// A null tag makes the block below skip writing for thread and unknown
						// types.
						default: szChar = null; break;
					}

		            if(szChar != null && szChar.Length > 0)
		            {
						szLogLine = "[ " + HighResClock.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] "+ szChar;
						//BUT split it with '\'!
						string[] szPartArray = logMessage.Split(new char[] {'\\'});
						int i = 0;
						if(logMessage.IndexOf(":\\") != -1)
						{
							szLogLine += logMessage;
                            DebugInfo.Log(szLogLine, MSG, true);
						}
						else
						{
							foreach(string szPart in szPartArray)
							{
								if(i == 0)
								{
									szLogLine += szPart;
								}
								else
								{
									szLogLine = "                                    " + szPart;
								}
								DebugInfo.Log(szLogLine, MSG, (i == 0 || i == (szPartArray.Length - 1)) ? true : false);

								++i;
							}
						}
					}

					MSG.Close();
			}
            catch(System.Exception excep)
			{
                System.Console.WriteLine(excep.Message);
			}
		}

		public static string GetLastMessageFromLogFile(System.DateTime dt)
		{
			try
			{
                FileInfo fi;
				// On the first call, or when the stored offset is 0, reading starts 1000 bytes
				// before the end; a 600-byte file gives -400, clamped to 0.
				if(m_lastReadPos == 0)
				{
					fi= new FileInfo(m_File);
					m_lastReadPos = fi.Length - 1000;
					if(m_lastReadPos < 0)
						m_lastReadPos = 0;
				}
				StreamReader sr= File.OpenText(m_File);
				sr.BaseStream.Seek(m_lastReadPos, SeekOrigin.Begin);

                // The mask of all four text bits makes ReadLog return the first line at or after
                // dt whatever its tag, or null when none follows.
                string sLine = DebugInfo.ReadLog(sr, dt, (short)(Definitions.DBG_OUTPUT_ERROR | Definitions.DBG_OUTPUT_DEBUG | Definitions.DBG_OUTPUT_INFO | Definitions.DBG_OUTPUT_WARN));
				// Storing the position after the returned line makes the next call continue from
				// here instead of rereading old lines. The reader buffers ahead of that line, so the
				// rest of the file is read out and its bytes are taken off the end position.
				string sRest = sr.ReadToEnd();
				m_lastReadPos = sr.BaseStream.Position - sr.CurrentEncoding.GetByteCount(sRest);
				sr.Close();
				
				return sLine;
			}
			catch(Exception excep)
			{
				// The exception text is returned in place of a log line.
				return excep.Message;
			}
		}

		public static ArrayList GetLastMessagesFromMessageFile(System.DateTime dt, short MessageType, bool bInit)
		{
			ArrayList arrLog = new ArrayList();
			try
			{
                FileInfo fi;
				// bInit forces the window back to the last 100000 bytes, rereading lines already
				// returned.
				if(m_lastMessageReadPos == 0 || bInit)
				{
					fi= new FileInfo(m_MsgFile);
					m_lastMessageReadPos = fi.Length - 100000;
					if(m_lastMessageReadPos < 0)
						m_lastMessageReadPos = 0;
				}
				StreamReader sr= File.OpenText(m_MsgFile);
				sr.BaseStream.Seek(m_lastMessageReadPos, SeekOrigin.Begin);

                string sLine = DebugInfo.ReadLog(sr, dt, MessageType);
				// The stored position is the underlying stream position, which runs ahead of the
				// returned line by the reader's buffer; ReadLog returns null only at end of input,
				// so after the loop it equals the file length.
				m_lastMessageReadPos = sr.BaseStream.Position;
                while(sLine != null)
				{
					arrLog.Add(sLine);
                    sLine = DebugInfo.ReadLog(sr, dt, MessageType);
					m_lastMessageReadPos = sr.BaseStream.Position;
				}
				sr.Close();
				return arrLog;
			}
			catch(Exception excep)
			{
				// The error text is appended after any lines already collected.
				arrLog.Add(excep.Message);
				return arrLog;
			}
		}

		private static void Log(string logMessage, TextWriter w, bool bSep)
		{
			// Each write is flushed so a reader of the same file sees complete entries.
			w.WriteLine(logMessage);
			if(bSep == true)
			{
				w.WriteLine("-------------------------------");
			}

			w.Flush();
		}
		/// <summary>
		/// Reads forward from the reader's position and returns the first non-separator line whose
		/// time is at or after dt and whose tag matches MessageType, or null at end of input.
		/// Continuation lines normally lack "[ " and " ] " and are skipped, so only the first part
		/// of a split message can be returned.
		/// </summary>
		private static string ReadLog(TextReader r, System.DateTime dt, short MessageType)
		{
			string lastMessage = null;
            string szLogLine = null;

			lastMessage = r.ReadLine();
			while(lastMessage != null)
			{
				if(lastMessage.CompareTo("-------------------------------") != 0)
				{//found one lastMessage!
					int posTimeStart = lastMessage.IndexOf("[ ");
					int posTimeEnd = lastMessage.IndexOf(" ] ");
					if(posTimeStart != -1 && posTimeEnd != -1 && posTimeEnd > posTimeStart)
					{
						// The second Substring argument is a length: with the "[ " at the start of
						// the line it takes the date and one space, which Trim removes. The date is
						// read in the format the writers above give it, whatever the culture.
						string szTicks = lastMessage.Substring(posTimeStart + 2, posTimeEnd - 1);
						// A line with brackets but a time in another form makes ParseExact throw,
						// which ends the read in the caller's catch.
						DateTime dtMessage = DateTime.ParseExact(szTicks.Trim(), "dd.MM.yyyy HH:mm:ss.fffffff", null);
						if(dtMessage.Ticks >= dt.Ticks)
						{
							{
								// The combined mask of the four text bits accepts any tag; break
								// leaves the loop with this line as the result.
								if((MessageType == (Definitions.DBG_OUTPUT_DEBUG | Definitions.DBG_OUTPUT_INFO | Definitions.DBG_OUTPUT_WARN | Definitions.DBG_OUTPUT_ERROR)))
								{
									szLogLine = lastMessage;
									break;
								}
								// The tag is searched anywhere in the line, so message text
								// containing such a tag also matches.
								switch(MessageType)
								{
									case Definitions.DBG_OUTPUT_DEBUG:
										if(lastMessage.IndexOf("[D]") != -1)
										{
											return lastMessage;
										}
										else
										{//log message not wanted so let's read next...
										}
										break;
									
									case Definitions.DBG_OUTPUT_ERROR:
										if(lastMessage.IndexOf("[E]") != -1)
										{
											return lastMessage;
										}
										else
										{//log message not wanted so let's read next...
										}
										break;

									case Definitions.DBG_OUTPUT_INFO:
										if(lastMessage.IndexOf("[I]") != -1)
										{
											return lastMessage;
										}
										else
										{//log message not wanted so let's read next...
										}
										break;

									case Definitions.DBG_OUTPUT_WARN:
										if(lastMessage.IndexOf("[W]") != -1)
										{
											return lastMessage;
										}
										else
										{//log message not wanted so let's read next...
										}
										break;
									case Definitions.DBG_OUTPUT_THREAD:
										if(lastMessage.IndexOf("[T]") != -1)
										{
											return lastMessage;
										}
										else
										{//log message not wanted so let's read next...
										}
										break;
							
									// Any other value, including combinations of two or three
									// bits, returns the line without checking its tag.
									default:					
										{
											return lastMessage;
										}
								}
							}
						}
					}
				}
				lastMessage = r.ReadLine();
			}

			return szLogLine;
		}
		
		/// <summary>
		/// Sets m_Path and m_File only while m_File is null or lacks ".log"; once a log path is
		/// set, calls with other arguments leave it unchanged.
		/// </summary>
		private static void GetAndSetFilePath(
			string DebugFileName,
			string szPath, 
			string szSoftwareType		//this is for checking the NT-SERVICE version
			)
		{
			try
			{
				//reset filepath of message file
				if(m_File == null || m_File.IndexOf(".log") == -1)
				{
                    string szBasePath = szPath;
                    // From an assembly's CodeBase, anything up to the last "://" is removed (with
                    // the "/" after it when a drive follows), and then the part after the last "/"
                    // (the file) is cut off to leave a directory. A folder path is kept whole, also
                    // one with "/" separators.
                    int pos = szBasePath.LastIndexOf("://");
                    if(pos != -1)
                    {
                        szBasePath = szBasePath.Substring(pos + (szBasePath.IndexOf(':', pos + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                        //cut off the last part of the path
                        pos = szBasePath.LastIndexOf("/");
                        if(pos != -1)
                        {
                            szBasePath = szBasePath.Substring(0, pos);
                        }
                    }

                    m_Path = szBasePath;
                    if(Directory.Exists(m_Path) == false)
                    {
                        Directory.CreateDirectory(m_Path);
                    }

                    // Names null or shorter than 5 characters fall back to MSIOPCDaServer.log in
                    // the base folder; "Message.log" has 11 and is kept.
                    if(DebugFileName == null || DebugFileName.Length < 5)
                    {
                        m_File = szBasePath + "\\MSIOPCDaServer.log";
                    }
                    else
                    {
                        // A name with a backslash is used as a full path, so the base folder then
                        // only serves for the directory creation above.
                        if(DebugFileName.IndexOf("\\") != -1)
                        {
                            m_File = DebugFileName;
                        }
                        else
                        {
                            m_File = szBasePath + "\\" + DebugFileName;
                        }
                    }
                }
            }
			catch(System.Exception excep)
            {
                System.Console.WriteLine(excep.Message);
            }
        }

		/// <summary>
		/// Returns false and does nothing when bAppend is true; otherwise empties or creates the
		/// log file and returns true, also when that step throws.
		/// </summary>
		public bool DeleteLogFileAndCreateNewOne(bool bAppend)
		{
			try
			{
				if(bAppend == true)
				{//append so don't delete, do nothing
					return false;
				}
	
				   GetAndSetFilePath(m_File, m_Path, m_SoftwareType);

				   if(bAppend == false)
				   {
					   //create or delete log-file on start....
					   StreamWriter sw = new StreamWriter(m_File, false);
					   sw.Close();
					   return true;
				   }
            }
            catch
            {
            }

            return true;
		}
	}
}
