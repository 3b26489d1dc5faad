/*
 * Reads and writes KS108 recipes as a line-based text file, uploads them to the controller or a
 * simulation folder, deletes them there, resizes the segment tables, and handles the related form,
 * grid, menu and chart events. The shared state is the pair of editor arrays SegmASpurenKS108 and
 * SegmDSpurenKS108, indexed [track, segment], together with m_AnzSegmente. ParseRezeptFile fills
 * these arrays from a file, and the import handler then rebuilds grid and diagram.
 * WriteKS108TextRezeptFile serialises them back in the same format that ParseRezeptFile reads.
 * WriteRezeptToKS108 first writes that text file and then either copies it into the simulation
 * directory or streams it line by line to the OPC server, depending on simCommMI.Checked.
 */
using System;
using System.IO;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using System.Data;
using System.Windows.Forms;
using Opc;
using Convert = System.Convert;
using Opc.Da;
using TordeVel;
using NorlaRel;
namespace GALMEVIA
{
    internal partial class ProgramEditor : System.Windows.Forms.Form
	{
		#region KS108
		//Parse Textdatei in das Editorgrid
		private int ParseRezeptFile(string szFileName)
		{
			// The counts start at -1 so that a header line missing its key leaves a negative
			// value, which the check below turns into return code 1.
			short nTempSegments = -1;
			short nTempAnalog = -1;
			short nTempDigital = -1;
			SEGMENTKS108ANALOG[,] SegmASpuren;
			SEGMENTKS108DIGITAL[,] SegmDSpuren;
			try
			{
				// A null or empty name opens a file dialog instead; cancelling it returns -2.
				if (string.IsNullOrEmpty(szFileName))
				{
					OpenFileDialog Dlg = new OpenFileDialog();
					Dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + "\\Export";
					if (!Directory.Exists(Dlg.InitialDirectory))
						Directory.CreateDirectory(Dlg.InitialDirectory);
					Dlg.RestoreDirectory = true;
					Dlg.CheckFileExists = true;
					Dlg.CheckPathExists = true;
					Dlg.DefaultExt = ".txt";
					Dlg.Filter = m_Res.GetString("RECEIPEFILES") + " (*.txt)|*.txt";
					Dlg.Title = m_Res.GetString("IMPORT_RECEIPE");
					Dlg.Multiselect = false;
					Dlg.ValidateNames = true;
					Dlg.FileName = "";
					if (Dlg.ShowDialog() == DialogResult.OK && Dlg.FileName != null && Dlg.FileName.Trim().Length > 1)
						szFileName = Dlg.FileName;
					else return -2;
				}

				// Read with the system default encoding, the same encoding
				// WriteKS108TextRezeptFile uses, so files written by the editor read back
				// unchanged.
				string[] lines = File.ReadAllLines(szFileName, System.Text.Encoding.Default);
				int i = 0;
				// Three header lines plus at least one body line are required; shorter files
				// return 1. Other return codes: 0 success, -1 exception, -2 dialog cancelled, and
				// a positive zero-based index of the line where a track key was missing.
				if (lines != null && lines.Length > 3)
				{
					//Anzahl der Spuren ab 
					if (lines[0].IndexOf("ATRACKS=") != -1)
						nTempAnalog = Convert.ToInt16(lines[0].Substring(8));
					// The value is taken from character 8 onward, so the key is expected at the
					// very start of the line, e.g. "DTRACKS=2" gives 2.
					if (lines[1].IndexOf("DTRACKS=") != -1)
						nTempDigital = Convert.ToInt16(lines[1].Substring(8));
					if (lines[2].IndexOf("SEGMENTS=") != -1)
						nTempSegments = Convert.ToInt16(lines[2].Substring(9));
					// A header key that is missing leaves its count at -1 and rejects the file
					// before any array is allocated.
					if (nTempAnalog < 0 || nTempDigital < 0 || nTempSegments < 0)
						return 1;
					//Anzahl Segmente 1-n dazu für [Sstart][Ende] Segment anlegen
					nTempSegments++;
					// SEGMENTS counts only the inner segments, so two columns are added:
					// SEGMENTS=3 gives 5 columns, index 0 as start and index 4 as end. This
					// reverses the count made in WriteKS108TextRezeptFile.
					nTempSegments++;
					// Parsing goes into local arrays; an early return or exception leaves the
					// editor arrays exactly as they were, because these are only copied over after
					// the loop finishes.
					SegmASpuren = new SEGMENTKS108ANALOG[nTempAnalog, nTempSegments];
					SegmDSpuren = new SEGMENTKS108DIGITAL[nTempDigital, nTempSegments];
					// The body starts right after the three header lines.
					i = 3;
					for (int iSeg = 0; iSeg < nTempSegments && i < lines.Length; iSeg++)
					{
						// The header must read "[SEGn]" with n equal to the loop index, compared
						// trimmed and case-insensitive. A line that does not match is still
						// consumed, that segment keeps default values, and the next pass expects
						// "[SEG(n+1)]" on the following line.
						if (lines[i++].ToUpper().Trim() == "[SEG" + iSeg.ToString("0") + "]")
						{
							// The segment name is stored only on analog track 0, the same element
							// the writer reads it from.
							if (lines[i].ToUpper().Substring(0, 4) == "SEG=")
							{
								SegmASpuren[0, iSeg].Name = lines[i++].Substring(4).Trim();
								// Each analog track takes exactly five lines in fixed order:
								// [ATRACKn], TYPE=, TIME=, SP=, BW=. GetValueString finds a key
								// anywhere in its line, and a missing key returns the index of the
								// line that lacked it.
								for (int iAnaSpu = 0; iAnaSpu < nTempAnalog && i < (lines.Length + 5); iAnaSpu++)
								{
									string szProtocoll = "[ATRACK" + (iAnaSpu + 1).ToString("0") + "]";
									if (GetValueString(lines[i++], szProtocoll) == null)
										return (i - 1);
									szProtocoll = GetValueString(lines[i++], "TYPE=");
									if (szProtocoll == null)
										return (i - 1);
									SegmASpuren[iAnaSpu, iSeg].Type = Convert.ToInt16(szProtocoll);
									szProtocoll = GetValueString(lines[i++], "TIME=");
									if (szProtocoll == null)
										return (i - 1);
									// TIME has two meanings: for types 1 and 5 it is a gradient
									// stored in grad, otherwise a duration in minutes stored as
									// seconds, e.g. TIME=1.5 gives SegmTime 90.
									if(SegmASpuren[iAnaSpu, iSeg].Type != 1 && SegmASpuren[iAnaSpu, iSeg].Type != 5)
										SegmASpuren[iAnaSpu, iSeg].SegmTime = (int)(ConvertToSingleValue(szProtocoll) * 60f);
									else SegmASpuren[iAnaSpu, iSeg].grad = ConvertToSingleValue(szProtocoll);
									szProtocoll = GetValueString(lines[i++], "SP=");
									if (szProtocoll == null)
										return (i - 1);
									SegmASpuren[iAnaSpu, iSeg].SetValue = ConvertToSingleValue(szProtocoll);
									// The file holds the gradient as an absolute value, because
									// the writer uses Math.Abs. The sign is restored here from the
									// setpoint trend: previous SP=200, this SP=150, TIME=2 gives
									// grad -2. Segment 0 has no predecessor and stays positive.
									if ((SegmASpuren[iAnaSpu, iSeg].Type == 1 || SegmASpuren[iAnaSpu,iSeg].Type == 5) && iSeg > 0 && SegmASpuren[iAnaSpu,iSeg].SetValue < SegmASpuren[iAnaSpu,iSeg-1].SetValue)
									     SegmASpuren[iAnaSpu,iSeg].grad *= -1f;
									szProtocoll = GetValueString(lines[i++], "BW=");
									if (szProtocoll == null)
										return (i - 1);
									SegmASpuren[iAnaSpu, iSeg].BandW = ConvertToSingleValue(szProtocoll);
								}
								// Each digital track takes four lines: [DTRACKn], COUT=, DTIME=,
								// OTIME=, with both times converted from minutes to seconds.
								for (int iDigSpu = 0; iDigSpu < nTempDigital && i < (lines.Length + 4); iDigSpu++)
								{
									string szProtocoll = "[DTRACK" + (iDigSpu + 1).ToString("0") + "]";
									if (GetValueString(lines[i++], szProtocoll) == null)
										return (i - 1);
									szProtocoll = GetValueString(lines[i++], "COUT=");
									if (szProtocoll == null)
										return (i - 1);
									// Convert.ToByte throws for text that is not numeric or lies
									// outside 0..255; the catch below then turns this into return
									// code -1.
									SegmDSpuren[iDigSpu, iSeg].SetValue = Convert.ToByte(szProtocoll);
									szProtocoll = GetValueString(lines[i++], "DTIME=");
									if (szProtocoll == null)
										return (i - 1);
									SegmDSpuren[iDigSpu, iSeg].DTime = (int)(ConvertToSingleValue(szProtocoll) * 60f);
									szProtocoll = GetValueString(lines[i++], "OTIME=");
									if (szProtocoll == null)
										return (i - 1);
									SegmDSpuren[iDigSpu, iSeg].OTime = (int)(ConvertToSingleValue(szProtocoll) * 60f);
								}
							}
						}
					}
					//Kopieren in die Edit-Grid-Array Parameter
					SegmASpurenKS108 = new SEGMENTKS108ANALOG[nTempAnalog, nTempSegments];
					SegmDSpurenKS108 = new SEGMENTKS108DIGITAL[nTempDigital, nTempSegments];
					// From here on, the dimensions of the editor arrays follow the file and no
					// longer the previous editor size, so grid and diagram must be rebuilt from
					// them afterwards.
					for (int j = 0; j < nTempSegments; j++)
					{
						for (int j2 = 0; j2 < nTempAnalog; j2++)
						{
							SegmASpurenKS108[j2, j].BandW = SegmASpuren[j2, j].BandW;
							SegmASpurenKS108[j2, j].grad = SegmASpuren[j2, j].grad;
							SegmASpurenKS108[j2, j].Name = SegmASpuren[j2, j].Name;
							SegmASpurenKS108[j2, j].SegmTime = SegmASpuren[j2, j].SegmTime;
							SegmASpurenKS108[j2, j].SetValue = SegmASpuren[j2, j].SetValue;
							SegmASpurenKS108[j2, j].Type = SegmASpuren[j2, j].Type;
						}
						for (int j3 = 0; j3 < nTempDigital; j3++)
						{
							SegmDSpurenKS108[j3, j].DTime = SegmDSpuren[j3, j].DTime;
							SegmDSpurenKS108[j3, j].OTime = SegmDSpuren[j3, j].OTime;
							SegmDSpurenKS108[j3, j].SetValue = SegmDSpuren[j3, j].SetValue;
						}
					}
				}
				else return 1;
				return 0;
			}
			catch (Exception ex)
			{
				// Conversion errors and reads past the end of the file land here; the message is
				// shown and the method returns -1.
				TordeVel.MESSAGE.Exception(ex.Message);
			}
			return -1;
		}
		private string GetValueString(string orgStr, string subStr)
		{
			// Returns the trimmed text after the first occurrence of subStr, or null when an
			// argument is null or the key is absent, e.g. ("  SP= 12,5 ", "SP=") gives "12,5".
			if (orgStr == null || subStr == null)
				return null;
			int ii = orgStr.IndexOf(subStr);
			if (ii == -1)
				return null;
			string szValue = orgStr.Substring(ii + subStr.Length).Trim();
			if (szValue == null)
				szValue = "";
			return szValue;
		}
		private float ConvertToSingleValue(string szValue)
		{
			// Formatting 0.1 with "0.0" yields "0.1" or "0,1" depending on the current culture;
			// its second character is the decimal separator. The other separator is then replaced
			// by it, so "12.5" and "12,5" both parse as 12.5 in either culture. Non-numeric text
			// throws a FormatException to the caller.
			float dValue = 0.1f;
			//Bestimme das Dezimaltrennzeichen im System
			string szTestString = dValue.ToString("0.0");
			szTestString = szTestString.Substring(1, 1);
			string szResult = null;
			if (szTestString == ".")
				szResult = szValue.Replace(",", szTestString);
			else szResult = szValue.Replace(".", szTestString);
			return Convert.ToSingle(szResult);
		}
		//Loeschen des Rezepts im KS108
		private void DeleteRezeptInKS108(string szProgram, short RezeptNr)
		{
			try
			{
				string szProg = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
				// The device file name is the three-digit recipe number, an underscore and the
				// trimmed program name, e.g. 7 and "Test" give "007_Test.prf".
				string szRec = RezeptNr.ToString("000") + "_" + szProgram.Trim() + ".prf";
				string szPath = SpurenKS108.Path.Trim();
				// In simulation mode only the local copy under the simulation path is deleted, and
				// the server is not contacted.
				if (simCommMI.Checked)
				{
					szPath = m_SimulationPath.Trim() + "\\" + SpurenKS108.RecDir.Trim() + "\\" + szRec;
					if (File.Exists(szPath))
						File.Delete(szPath);
					return;
				}

				//ausserhalt des Simulationsmodes
				if (m_Server != null)
				{
					//Fuege den Schreibbefehl zusammen
					string szCommand = "DeleteFile: " + SpurenKS108.RecDir.Trim() + "/" + szRec;
					// The delete command goes to the server as a byte string written to one OPC
					// item whose name depends on m_nIfc; the client handle is just the hash of
					// that item name.
					ItemValue[] values = new ItemValue[1];
					values[0] = new ItemValue();
					values[0].ItemName = "PELRAVEL_Internals/KS108EngTool_" + m_nIfc.ToString();
					values[0].ItemPath = null;
					values[0].ClientHandle = values[0].ItemName.GetHashCode();
					values[0].Value = System.Text.Encoding.Default.GetBytes(szCommand);
					IdentifiedResult[] results = m_Server.Write(values);
					// Only an S_OK on the first result counts as success. Without a server
					// (m_Server null) the method does nothing and shows no message.
					if (results != null && results.Length > 0 && results[0].ResultID == ResultID.S_OK)
					{
						return;
					}
					else ShowMessage(m_Res.GetString("MSG_CANNOTDELKS108"), m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged with their own tag and shown to the user; the method has
				// no return value to report them.
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED20) Exception: " + ex.Message);
				ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		//Schreiben des Rezeptes in die KS108 
		private bool WriteRezeptToKS108()
		{
			try
			{
				// All three combo boxes need a selection; a SelectedIndex of -1 throws and ends up
				// in the catch below.
				string szProg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
				string szD = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
				short sRNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
				//Aufruf zum schreiben des Rezepts
				string szProgram = sRNr.ToString("000") + "_" + szProg.Trim() + ".prf";
				string szMsg = m_Res.GetString("ASK_UPLOADKS108");
				if (simCommMI.Checked)
					szMsg = m_Res.GetString("ASK_UPLOADKS108SIM");
				szMsg = szMsg.Replace("$REZEPT$", szProgram);
				if (ShowMessage(szMsg, "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
				{
					// A .txt copy is written under SpurenKS108.Path first, and both the simulation
					// copy and the server upload are taken from it.
					szProgram = sRNr.ToString("000") + "_" + szProg.Trim() + ".txt";
					string szPath = SpurenKS108.Path.Trim();
					if (File.Exists(szPath + "\\" + szProgram))
						File.Delete(szPath + "\\" + szProgram);
					//Schreibe Programm als Textfile
					if (WriteKS108TextRezeptFile(szPath + "\\" + szProgram) == false)
						return false;
					//ohne den Upload im Simulationsmode
					if (simCommMI.Checked)
					{
						// In simulation mode the text file is copied, overwriting any old one, as
						// the .prf file into the simulation recipe directory.
						string szSimPath = m_SimulationPath.Trim() + "\\" + SpurenKS108.RecDir.Trim();
						string szPathAndPrf = szSimPath + "\\" + sRNr.ToString("000") + "_" + szProg.Trim() + ".prf";
						if (!File.Exists(szSimPath))
							Directory.CreateDirectory(szSimPath);
						File.Copy(szPath + "\\" + szProgram, szPathAndPrf, true);
						szMsg = m_Res.GetString("MSG_UPLOADSIMOK");
						ShowMessage(szMsg, "Upload", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return true;
					}
					//ausserhalt des Simulationsmodes
					if (m_Server != null)
					{
						// The lines are read before any command is sent, so a read failure aborts
						// the upload before StartUploadFile reaches the server.
						string[] lines = File.ReadAllLines(szPath + "\\" + szProgram, System.Text.Encoding.Default);
						szProgram = sRNr.ToString("000") + "_" + szProg.Trim() + ".prf";
						//Fuege den Schreibbefehl zusammen
						string szCommand = "StartUploadFile: " + SpurenKS108.RecDir.Trim() + "/" + szProgram;
						ItemValue[] values = new ItemValue[1];
						values[0] = new ItemValue();
						values[0].ItemName = "PELRAVEL_Internals/KS108EngTool_" + m_nIfc.ToString();
						values[0].ItemPath = null;
						values[0].ClientHandle = values[0].ItemName.GetHashCode();
						values[0].Value = System.Text.Encoding.Default.GetBytes(szCommand);
						IdentifiedResult[] results = m_Server.Write(values);
						if (results != null && results.Length > 0 && results[0].ResultID == ResultID.S_OK)
						{
							//Schreibe alle Zeilen in den Server
							foreach (string szLine in lines)
							{
								// CRLF is appended again because File.ReadAllLines removes the
								// line endings.
								values[0].Value = System.Text.Encoding.Default.GetBytes(szLine + "\r\n");
								results = m_Server.Write(values);
								if (results == null || results.Length <= 0 || results[0].ResultID != ResultID.S_OK)
								{
									szMsg = m_Res.GetString("MSG_ERRORUPLOADING");
									if (results != null && results.Length > 0)
									{
										if (!string.IsNullOrEmpty(results[0].DiagnosticInfo))
											szMsg += "\n\r" + results[0].DiagnosticInfo;
										szMsg += "\n\rResultID= " + results[0].ResultID.ToString();
									}
									ShowMessage(szMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									return false;
								}
							}
							//Ende des Uploads
							values[0].Value = System.Text.Encoding.Default.GetBytes("EndUploadFile");
							results = m_Server.Write(values);
							if (results == null || results.Length <= 0 || results[0].ResultID != ResultID.S_OK)
							{
								szMsg = m_Res.GetString("MSG_ERRORENDUPLOAD");
								if (results != null && results.Length > 0)
								{
									if (!string.IsNullOrEmpty(results[0].DiagnosticInfo))
										szMsg += "\n\r" + results[0].DiagnosticInfo;
									szMsg += "\n\rResultID= " + results[0].ResultID.ToString();
								}
								ShowMessage(szMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
								return false;
							}
							//Ok
							szMsg = m_Res.GetString("MSG_UPLOADOK");
							ShowMessage(szMsg, "Upload", MessageBoxButtons.OK, MessageBoxIcon.Information);
							return true;
						}
						// Reached only when StartUploadFile itself was refused. The diagnostic
						// text and ResultID are appended as in the other error branches.
						szMsg = m_Res.GetString("MSG_ERRORSTARTUPLOAD");
						if (results != null && results.Length > 0)
						{
							if (!string.IsNullOrEmpty(results[0].DiagnosticInfo))
								szMsg += "\n\r" + results[0].DiagnosticInfo;
							szMsg += "\n\rResultID= " + results[0].ResultID.ToString();
						}
						ShowMessage(szMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
					ShowMessage(m_Res.GetString("MSG_NOSERVER"), m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED21) Exception: " + ex.Message);
				ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// False covers a No answer, every error path, and exceptions.
			return false;
		}
		//Schreibe die Segmenttabelle in eine Rezeptdatei
		private bool WriteKS108TextRezeptFile(string RezeptFilename)
		{
			try
			{
				// With no file name given, a save dialog proposes the same "007_Name.txt" pattern
				// used for uploads; cancelling returns false.
				if (string.IsNullOrEmpty(RezeptFilename))
				{
					string szProg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
					string szD = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
					short sRNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
					SaveFileDialog Dlg = new SaveFileDialog();
					Dlg.CheckFileExists = false;
					Dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + "\\Export";
					if (!Directory.Exists(Dlg.InitialDirectory))
						Directory.CreateDirectory(Dlg.InitialDirectory);
					Dlg.RestoreDirectory = true;
					Dlg.CheckPathExists = true;
					Dlg.DefaultExt = ".txt";
					Dlg.Filter = m_Res.GetString("RECEIPEFILES") + " (*.txt)|*.txt";
					Dlg.ValidateNames = true;
					Dlg.Title = m_Res.GetString("EXPORT_RECEIPE");
					Dlg.FileName = sRNr.ToString("000") + "_" + szProg.Trim() + ".txt";
					if (Dlg.ShowDialog() == DialogResult.OK && Dlg.FileName != null && Dlg.FileName.Trim().Length > 1)
						RezeptFilename = Dlg.FileName;
					else return false;
				}
				if (File.Exists(RezeptFilename))
				{
					//Ueberschreiben?
					File.Delete(RezeptFilename);
				}
				//Oeffen Datei in den Write-Mode
				StreamWriter sw = new StreamWriter(RezeptFilename, false, System.Text.Encoding.Default);
				// SEGMENTS counts segments from index 1 up to the first one whose track-0 Type is
				// 8 or higher. For example, types 2,1,3,8 at indices 1..4 give 3, and the parser
				// adds the two outer segments back.
				short nSegmente = 0;
				//Ermittle die Anzahl der Segmenttabellen
				for (int iSegm = 1; iSegm < m_AnzSegmente; iSegm++)
				{
					if (SegmASpurenKS108[0, iSegm].Type >= 8)
						break;
					nSegmente++;
				}
				//Schreibe Rezeptkopf ab Zeile 1 
				sw.WriteLine("ATRACKS=" + SpurenKS108.AnalogTracks.ToString("0"));
				sw.WriteLine("DTRACKS=" + SpurenKS108.DigitalTracks.ToString("0"));
				sw.WriteLine("SEGMENTS=" + nSegmente.ToString());
				// Every segment from 0 to m_AnzSegmente-1 is written, including the start segment
				// and whatever comes after the terminating type.
				for (int iSegm = 0; iSegm < m_AnzSegmente; iSegm++)
				{
					sw.WriteLine("[SEG" + iSegm.ToString("0") + "]");
					sw.WriteLine("SEG=" + SegmASpurenKS108[0, iSegm].Name);
					for (int iAnaSpu = 0; iAnaSpu < m_nAnalogeSpuren; iAnaSpu++)
					{
						sw.WriteLine("[ATRACK" + (iAnaSpu + 1).ToString("0") + "]");
						sw.WriteLine("TYPE=" + SegmASpurenKS108[iAnaSpu, iSegm].Type.ToString("0"));
						// Times are stored internally in seconds and written in minutes, e.g. 90
						// gives "1.500"; negative values are written as 0.
						double d;
						//Zeiten
						if (SegmASpurenKS108[iAnaSpu, iSegm].SegmTime >= 0)
							d = SegmASpurenKS108[iAnaSpu, iSegm].SegmTime / 60.0;
						else d = 0.0;
						// For types 1 and 5 the TIME field holds the absolute gradient instead;
						// the parser restores its sign from the setpoints.
						if (SegmASpurenKS108[iAnaSpu, iSegm].Type == 1 || SegmASpurenKS108[iAnaSpu, iSegm].Type == 5)
							d = Math.Abs(SegmASpurenKS108[iAnaSpu, iSegm].grad);
						// GetStringFromValue forces a point as decimal separator, so the file does
						// not depend on the culture it was written in.
						sw.WriteLine("TIME=" + GetStringFromValue(d, "0.000"));
						//Regelgröße
						sw.WriteLine("SP=" + GetStringFromValue(SegmASpurenKS108[iAnaSpu, iSegm].SetValue, "0.0"));
						//Bandbreite
						sw.WriteLine("BW=" + GetStringFromValue(SegmASpurenKS108[iAnaSpu, iSegm].BandW, "0.0"));
					}
					for (int iDgiSpu = 0; iDgiSpu < m_nDigitaleSpuren; iDgiSpu++)
					{
						sw.WriteLine("[DTRACK" + (iDgiSpu + 1).ToString("0") + "]");
						sw.WriteLine("COUT=" + SegmDSpurenKS108[iDgiSpu, iSegm].SetValue.ToString("0"));
						//DelayTime
						double d;
						if (SegmDSpurenKS108[iDgiSpu, iSegm].DTime >= 0)
							d = SegmDSpurenKS108[iDgiSpu, iSegm].DTime / 60.0;
						else d = 0.0;
						sw.WriteLine("DTIME=" + GetStringFromValue(d, "0.000"));
						//OnTime
						if (SegmDSpurenKS108[iDgiSpu, iSegm].OTime >= 0)
							d = SegmDSpurenKS108[iDgiSpu, iSegm].OTime / 60.0;
						else d = 0.0;
						sw.WriteLine("OTIME=" + GetStringFromValue(d, "0.000"));
					}
				}
				// Flush and Close run only on success; an exception skips them.
				sw.Flush();
				sw.Close();
				return true;
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED22) Exception: " + ex.Message);
				ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}
		//Schreibt bei den Temperaturen mit 1, 2 oder 3 Stellen nach dem Komma die passende Genauigkeit
		private string GetStringFromValue(double val, string szFormat)
		{
			// The given format is applied and then a comma becomes a point, e.g. 12.5 under a
			// German culture gives "12,5" and then "12.5".
			string szVal = val.ToString(szFormat);
			string NewStr = szVal.Replace(",", ".");
			return NewStr;
		}
		private string GetStringFromValue(double space, double val)
		{
			// Rounds val to a number of decimals derived from the magnitude of space. For space
			// 100 or more it uses 0; from about 3.16 to 100 it uses 1; from 1 to about 3.16 it
			// uses 2. Below 1 it uses the floored absolute log: 0.05 gives 1, 0.01 gives 2.
			double qval;
			Int32 runden = 0;
			try
			{
				//Ermittle die Nachkommastellen des Vergleichswert
				double log10 = Math.Log10(space);
				// A space of zero or a negative one gives an infinite or NaN logarithm and falls
				// back to one decimal.
				if (double.IsNaN(log10) || log10 == double.NegativeInfinity ||
						log10 == double.PositiveInfinity)
					runden = 1;
				else if (log10 >= 0)
				{
					if (log10 >= 2.0)
						runden = 0;       //keine Nachkommastelle
					else if (log10 >= 0.5)
						runden = 1;       //min 1 Nachkommstelle
					else runden = 2;	  //min 2 Nachkommstellen
				}
				else
				{
					log10 = Math.Abs(log10);
					log10 = Math.Floor(log10);
					runden = Convert.ToInt32(log10);
				}
				// Math.Round throws for more than 15 decimals (e.g. space 1e-20); the catch then
				// formats with "0.0" instead. The result uses the current culture's separator.
				qval = Math.Round(val, runden);
				return qval.ToString();
			}
			catch { }
			return val.ToString("0.0");
		}
		//KS108Parameter und -Array vergrößern/verkleinern
		private void ChangeSizeSpurenKS108(short AnzSpurenA, short AnzSpurenD, short AnzSegmente)
		{
			try
			{
				// Resizing goes through temporary arrays: the overlap of old and new sizes is
				// copied, and new tracks or segments keep default values. For example, 2×5 resized
				// to 3×4 keeps tracks 0–1 and segments 0–3.
				SEGMENTKS108ANALOG[,] SegmTmpA = new SEGMENTKS108ANALOG[AnzSpurenA, AnzSegmente];
				SEGMENTKS108DIGITAL[,] SegmTmpD = new SEGMENTKS108DIGITAL[AnzSpurenD, AnzSegmente];
				//Inhalte der alten Spuren bzw. Segmente in das Temp-Array kopieren
				int SizeA = SegmASpurenKS108.GetLength(0);
				int SizeAS = SegmASpurenKS108.GetLength(1);

				for (int iSpu = 0; iSpu < AnzSpurenA && iSpu < SizeA; iSpu++)
				{
					for (int iSeg = 0; iSeg < AnzSegmente && iSeg < SizeAS; iSeg++)
						SegmTmpA[iSpu, iSeg] = SegmASpurenKS108[iSpu, iSeg];
				}
				SizeA = SegmDSpurenKS108.GetLength(0);
				for (int iSpu = 0; iSpu < AnzSpurenD && iSpu < SizeA; iSpu++)
				{
					for (int iSeg = 0; iSeg < AnzSegmente && iSeg < SizeAS; iSeg++)
						SegmTmpD[iSpu, iSeg] = SegmDSpurenKS108[iSpu, iSeg];
				}
				// The editor arrays are replaced only after both copies succeed; an exception
				// before this point leaves them unchanged.
				SegmASpurenKS108 = new SEGMENTKS108ANALOG[AnzSpurenA, AnzSegmente];
				SegmDSpurenKS108 = new SEGMENTKS108DIGITAL[AnzSpurenD, AnzSegmente];
				for (int iSpu = 0; iSpu < AnzSpurenA; iSpu++)
				{
					for (int iSeg = 0; iSeg < AnzSegmente; iSeg++)
						SegmASpurenKS108[iSpu, iSeg] = SegmTmpA[iSpu, iSeg];
				}
				for (int iSpu = 0; iSpu < AnzSpurenD; iSpu++)
				{
					for (int iSeg = 0; iSeg < AnzSegmente; iSeg++)
						SegmDSpurenKS108[iSpu, iSeg] = SegmTmpD[iSpu, iSeg];
				}
			}
			catch (Exception Exc)
			{
				MESSAGE.Exception(Exc.Message);
			}
		}
		#endregion
		/// <summary>
		/// In the Read and Write start modes the editor works without showing its window.
		/// </summary>
		private void ProgramEditor_Load(object sender, System.EventArgs e)
		{
			//Startmode Read?
			if(m_ARGS.Mode == EDITORMODE.Read || m_ARGS.Mode == EDITORMODE.Write)
				this.Visible = false;
		}
		private void ProgramEditor_ResizeEnd(Object sender, System.EventArgs e)
		{
		}
		private void ProgramEditor_Resize(object sender, System.EventArgs e)
		{
		}
		#region ModulePageRegion
		private void splitContainer1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			SetSizeAndPosition();
		}
		private void ComWaitPN_DoubleClick(System.Object sender, System.EventArgs e)
		{
			ShowCommStatus();
		}
		private void UploadMI_Click(object sender, System.EventArgs e)
		{
			uploadtoolStripButton_Click(sender, e);
		}
		private void DownloadMI_Click(object sender, System.EventArgs e)
		{
			downloadtoolStripButton_Click(sender, e);
		}
		#endregion
		#region FlexGrid
		// der Benutzer will eine Zeile löschen: fragen ob er sich sicher ist
		private void c1FG_BeforeDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Only an explicit Yes lets the delete go ahead; any other answer sets Cancel and
			// keeps the row.
			string szBoxText = m_Res.GetString("MSG_DELETESEGM");
			string szCaption = m_Res.GetString("MSG_SAFETY");
			if (ShowMessage(szBoxText, szCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				return;
			e.Cancel = true;
		}
		// eine Zeile (Programmsegment) wurde in der Tabelle gelöscht
		private void c1FG_AfterDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Anzahl uebergebener Bloecke/Segmente reduzieren
			if (m_AnzSegmente > 0)
				m_AnzSegmente--;
			// m_AnzSegmente is reduced first, but never below zero, and then both the grid and the
			// diagram are rebuilt. For KS108 the grid is read back before it is rebuilt and
			// refilled.
			if (m_ProgType == PROGRAMMERTYPE.KS108)
			{
				ReadEditorGridKS108();
				MakeEditorGridKS108();
				FillEditorGridKS108();
				MakeProgLineDiagramKS108();
				AutosizeTable();
			}
			else
			{
				ReadEditorGrid(-1, -1);
				FillEditorGrid();
				FillAddParameterGrid();
				MakeProgLineDiagram();
				AutosizeTable();
			}
		}
		#endregion
		#region FileMI
		#region KS108
		private void ExportTxtReceipeMI_Click(object sender, System.EventArgs e)
		{
			// Passing null makes WriteKS108TextRezeptFile ask for the target file.
			if (m_ProgType == PROGRAMMERTYPE.KS108)
			{
				//Erstelle ein Texrezeptdatei
				WriteKS108TextRezeptFile(null);
			}
		}
		private void ImportTxtReceipeMI_Click(object sender, System.EventArgs e)
		{
			if (m_ProgType == PROGRAMMERTYPE.KS108)
			{
				//Rezept Parsen und im Editorgrid anzeigen
				this.ParseRezeptFile(null);
				// The grid and diagram are rebuilt whatever ParseRezeptFile returned. After a
				// cancel or a failed parse they show the unchanged editor arrays.
				MakeEditorGridKS108();
				FillEditorGridKS108();
				MakeProgLineDiagramKS108();
			}
		}
		#endregion
		private void SelectProjectMI_Click(System.Object sender, System.EventArgs e)
		{
		}
		private void ReopenProgram()
		{
		}
		#endregion
		private void ProgramEditor_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
		}
		private void ProgramEditor_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
		}
		private DialogResult SicherheitsAbfrage(string szResourceString)
		{
			// The question text comes from the given resource key under a fixed title; the caller
			// evaluates the Yes/No result.
			string szMsg = m_Res.GetString(szResourceString);
			string szTitle = m_Res.GetString("MSG_SECUREINFO");
			DialogResult res = ShowMessage(szMsg, szTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			return res;
		}
		#region TestMenu
		private void devCommMI_Click(object sender, System.EventArgs e)
		{
		}
		private void simCommMI_Click(object sender, System.EventArgs e)
		{
		}
		private void propsMI_Click(System.Object sender, System.EventArgs e)
		{
		}
		private void devCommMI_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			// Checking one communication mode unchecks the other and swaps the toolbar buttons.
			// Unchecking does not check the other one, so both can end up off. Upload and delete
			// read only simCommMI.Checked.
			if (devCommMI.Checked == true)
			{
				//ToolbarButtons
				toolStripButtonDev.Visible = true;
				toolStripButtonSim.Visible = false;
				simCommMI.Checked = false;
			}
		}
		private void simCommMI_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (simCommMI.Checked == true)
			{
				//ToolbarButtons
				toolStripButtonDev.Visible = false;
				toolStripButtonSim.Visible = true;
				devCommMI.Checked = false;
			}
		}
		#endregion
		#region ChartContextMenu
		private void c1Chart1_Transform(System.Object sender, C1.Win.C1Chart.TransformEventArgs e)
		{
			// Before the zoom takes effect, the current axis ranges of both charts are pushed onto
			// ZoomData and ZoomData2, so the unzoom menu items can step back.
			ZOOM zo = new ZOOM();
			C1.Win.C1Chart.Area c1Area;
			//Speichere die Zoom-Werte des Chart 1
			zo.MinX = c1Chart1.ChartArea.AxisX.Min;
			zo.MaxX = c1Chart1.ChartArea.AxisX.Max;
			zo.MinY = c1Chart1.ChartArea.AxisY.Min;
			zo.MaxY = c1Chart1.ChartArea.AxisY.Max;
			zo.MinY2 = c1Chart1.ChartArea.AxisY2.Min;
			zo.MaxY2 = c1Chart1.ChartArea.AxisY2.Max;
			ZoomData.Add(zo);
			// One stored step enables single unzoom; two or more also enable unzoom-all.
			if (ZoomData.Count > 0)
				Unzoom1MI.Enabled = true;
			else
				Unzoom1MI.Enabled = false;
			if (ZoomData.Count > 1)
				UnzoomAllMI.Enabled = true;
			else
				UnzoomAllMI.Enabled = false;
			c1Area = c1Chart1.ChartArea;
			// The first X value label is cleared and moved to the new left edge of the zoom range.
			c1Area.AxisX.ValueLabels[0].Text = "";
			c1Area.AxisX.ValueLabels[0].NumericValue = e.MinX;
			zo = new ZOOM();
			//Speichere die Zoom-Werte des Chart 2
			zo.MinX = c1Chart2.ChartArea.AxisX.Min;
			zo.MaxX = c1Chart2.ChartArea.AxisX.Max;
			zo.MinY = c1Chart2.ChartArea.AxisY.Min;
			zo.MaxY = c1Chart2.ChartArea.AxisY.Max;
			zo.MinY2 = c1Chart2.ChartArea.AxisY2.Min;
			zo.MaxY2 = c1Chart2.ChartArea.AxisY2.Max;
			//Zoome den 2. Chart auf die gleiche Range
			c1Chart2.ChartArea.AxisX.Min = e.MinX;
			c1Chart2.ChartArea.AxisX.Max = e.MaxX;
			ZoomData2.Add(zo);
			if (ZoomData2.Count > 0)
				Unzoom1MI.Enabled = true;
			else
				Unzoom1MI.Enabled = false;
			if (ZoomData2.Count > 1)
				UnzoomAllMI.Enabled = true;
			else
				UnzoomAllMI.Enabled = false;
			c1Area = c1Chart1.ChartArea;
			c1Area.AxisX.ValueLabels[0].Text = "";
			c1Area.AxisX.ValueLabels[0].NumericValue = e.MinX;
		}
		#endregion
	}
}
