/*
 * Moves controller program tracks between the device and the editor's segment tables, keeps the
 * splitter layout sized to the active grid, and handles program selection, new recipe numbers and
 * KS108 recipe downloads. The read and write routines build a TordeVel.ReadWriteKSx for m_Server
 * and m_nIfc. They walk each track in blocks of GBSEGM_COL segments and copy the values into or
 * out of SegmASpuren and SegmDSpuren, where column 0 holds the start value. The selection handlers
 * share the bInitDone and bCellsChanged flags: each offers to save unsaved edits, clears bInitDone
 * while InitProgramEditor rebuilds the view, then sets it again. The KS108 download drives a file
 * transfer over OPC DA item writes and reads, then parses the received file.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Resources;

namespace GALMEVIA
{
	internal partial class ProgramEditor : System.Windows.Forms.Form
	{
		//*************************************************************************************
		#region ReadRoutines
		private int ReadAnalogTracks(short nPNr, int spur, int block, ref float[] fValues, ref float[] fTimes, TordeVel.ReadWriteKSx KSx)
		{
			// The FbNr taken here is replaced below by the function block of the requested program
			// block, so only iAddr comes from the track definition.
			byte iAddr = (byte)ASpuren[spur].Addr;
			short FbNr = ASpuren[spur].FbNr;
			fValues = new float[GBSEGM_COL];
			fTimes = new float[GBSEGM_COL];
			short FbNrCycles = -1;
			int rc = 0;
			
			// KS98 and KS98_1 get -1 as the cycles block; every other device type passes the
			// track's own block number so the device call can handle cycles.
			if (m_DeviceType == TordeVel.DEVICETYPE.KS98 || m_DeviceType == TordeVel.DEVICETYPE.KS98_1)
				FbNrCycles = -1;
			else
				FbNrCycles = ASpuren[spur].FbNr;

			// Number of blocks per program. For example, with m_AnzSegmente = 21 and GBSEGM_COL =
			// 10 this is 2, and program 2 block 1 then uses AProgFbNr column 1 + (2 - 1) * 2 = 3.
			short iSeg = (short)((m_AnzSegmente - 1) / GBSEGM_COL);
			FbNr = AProgFbNr[spur, block + (nPNr - 1) * iSeg];
			// The arrays are passed by ref, so the call may replace them; callers must check the
			// returned lengths rather than assume GBSEGM_COL.
			rc = KSx.ReadProgramValues(iAddr, FbNr, ref fValues, ref fTimes, m_TimeBase, false, FbNrCycles);
			if (rc != 0)
			{
				// The resource text carries &BLOCK& and &SPUR& placeholders; the block is
				// zero-based while the track number is shown one-based.
				string strMsg= m_Res.GetString("READERR_SEGMENT");
				strMsg= strMsg.Replace("&BLOCK&",block.ToString("0"));
				strMsg= strMsg.Replace("&SPUR&", (spur + 1).ToString());
				strMsg+= " ( rc = "+rc.ToString()+ " )";
				ShowMessage(strMsg, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				WriteToErrorFile(strMsg);
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, strMsg);		
				// -1 tells the caller to abandon the whole read; the user has already seen the
				// message and it is in both logs.
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Fills SegmASpuren for program nPNr from the device, track by track and block by block;
		/// it stops at the first failure with -1 and returns 0 when every block was read.
		/// </summary>
		private int ReadAnalogTracks(short nPNr)
		{
			TordeVel.ReadWriteKSx KSx = new TordeVel.ReadWriteKSx(m_Server, m_nIfc);
			for(int i = 0; i < m_nAnalogeSpuren; i++)
			{
				byte iAddr = (byte)ASpuren[i].Addr;
				short FbNr = ASpuren[i].FbNr;
				float[] fValues = new float[GBSEGM_COL];
				float[] fTime= new float[GBSEGM_COL];
				float fStartWert= 0;
				int rc= 0;

				// Only KS98 and KS98_1 keep the start value in a separate read; a failure here
				// aborts at once, unlike the digital read, which moves on to the next track.
				if(m_DeviceType == TordeVel.DEVICETYPE.KS98 || m_DeviceType == TordeVel.DEVICETYPE.KS98_1)
				{
					// Startwert lesen
					rc= KSx.ReadStartWert(iAddr, FbNr, ref fStartWert, false);
					if(rc!=0)
					{
						string strMsg= m_Res.GetString("READERR_STARTVALUE");
						strMsg= strMsg.Replace("&SPUR&", (i+1).ToString());
						strMsg+= " ( Rc = "+rc.ToString()+ " )";
						ShowMessage(strMsg, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						WriteToErrorFile(strMsg);
						TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, strMsg);		
						return -1;
					}
					SegmASpuren[i, 0].SetValue= fStartWert;
					// Column 0 always gets the fixed time -32000 alongside the start value, as in
					// the other read paths.
					SegmASpuren[i, 0].SegmTime= -32000;
				}

				// Integer division, so segments beyond the last full block are not read; column 0
				// is excluded by the -1.
				for(int j= 0; j < ((m_AnzSegmente - 1) / GBSEGM_COL); j++)
				{
					rc= ReadAnalogTracks(nPNr, i, j, ref fValues, ref fTime, KSx);
					if(rc < 0)
					{
						return -1;
					}

					for(int segm = 0; segm < GBSEGM_COL; segm++)
					{
						// Stops copying when the device returned fewer values than a full block,
						// leaving the remaining columns untouched.
						if(segm >= fValues.Length || segm >= fTime.Length)
						{
							break;
						}
						// Segment columns are shifted by one because column 0 holds the start
						// value; with GBSEGM_COL = 10, segment 3 of block 1 lands in column 3 + 10
						// + 1 = 14.
						SegmASpuren[i, (segm + j * GBSEGM_COL) + 1].SetValue = fValues[segm];
						// Convert.ToInt32 rounds to the nearest integer with ties to even (2.5
						// gives 2, 2.7 gives 3), while the digital read below truncates.
						SegmASpuren[i, (segm + j * GBSEGM_COL) + 1].SegmTime = Convert.ToInt32(fTime[segm]);
					}
					// For every type except KS98, including KS98_1, a block result longer than
					// GBCYCLES_COL carries the start value at index GBSEGM_COL, which overwrites
					// column 0 after each such block.
					if(m_DeviceType != TordeVel.DEVICETYPE.KS98)
					{
						if(fValues.Length > GBCYCLES_COL)
						{
							SegmASpuren[i, 0].SetValue= fValues[GBSEGM_COL];
							SegmASpuren[i, 0].SegmTime= -32000;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Sends SegmDSpuren for program nPNr to the device. It returns 0 when there are no digital
		/// tracks or all writes succeed, -3 when some writes failed, and -1 on rc -7 or an
		/// exception.
		/// </summary>
		private int WriteDigitalTracks(short nPNr)
		{
			// Counts failed writes over all tracks and decides between the 0 and -3 results at the
			// end.
			int ErrorCounter = 0;
			try
			{
				if(m_nDigitaleSpuren <= 0)
					return 0;
				TordeVel.ReadWriteKSx KSx = new TordeVel.ReadWriteKSx(m_Server, m_nIfc);
				for(int i = 0; i < m_nDigitaleSpuren; i++)
				{
					byte iAddr = (byte)DSpuren[i].Addr;
					short FbNr = DSpuren[i].FbNr;
					float[] fValues = new float[GBSEGM_COL];
					float[] fTimes = new float[GBSEGM_COL];
					short FbNrCycles= -1;
					int rc= 0;

					if(m_DeviceType == TordeVel.DEVICETYPE.KS98 || m_DeviceType == TordeVel.DEVICETYPE.KS98_1)
					{
						FbNrCycles= -1;
						// The true argument marks the call as digital, matching the false passed
						// by the analog read.
						rc = KSx.WriteStartWert(iAddr, FbNr, SegmDSpuren[i, 0].SetValue, true);
						if(rc != 0)
						{
							ErrorCounter++;
							string strMsg = m_Res.GetString("WRITEERR_DSTARTVALUE");
							strMsg = strMsg.Replace("&SPUR&", (i + 1).ToString());
							strMsg+= " ( rc = "+rc.ToString()+ " )";
							ShowMessage(strMsg, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							WriteToErrorFile(strMsg);
							TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, strMsg);		
							// rc -7 stops the whole write with -1; any other code skips only this
							// track's segment blocks and goes on with the next track.
							if(rc != -7)
								continue;
							else
								return -1;
						}
					}
					else
						FbNrCycles= DSpuren[i].FbNr;

					short iSeg = (short)((m_AnzSegmente - 1) / GBSEGM_COL);
					for(int j = 0; j < iSeg; j++)
					{
						// Same block lookup as the reads: column j + (nPNr - 1) * iSeg of
						// DProgFbNr.
						FbNr = DProgFbNr[i, j + (nPNr - 1) * iSeg];
						// On KS94 the first block is sent in a GBCYCLES_COL sized array so it can
						// carry the start value after the GBSEGM_COL segment values.
						if(j == 0 && m_DeviceType == TordeVel.DEVICETYPE.KS94)
						{
							fValues = new float[GBCYCLES_COL];
						}
						else
						{
							fValues = new float[GBSEGM_COL];
						}

						for(int segm= 0; segm < GBSEGM_COL; segm++)
						{
							// fTimes is reused across blocks and tracks; every element is
							// overwritten here before each write.
							fValues[segm] = SegmDSpuren[i, (segm + j * GBSEGM_COL) + 1].SetValue;
							fTimes[segm] = SegmDSpuren[i, (segm + j * GBSEGM_COL) + 1].SegmTime;
						}
						if(j == 0 && m_DeviceType == TordeVel.DEVICETYPE.KS94)
						{
							// Appends the column 0 start value at index GBSEGM_COL, the same
							// position the analog read takes the start value from.
							fValues[GBSEGM_COL] = SegmDSpuren[i, 0].SetValue;
						}
						rc= KSx.WriteProgramValues(iAddr, FbNr, fValues, fTimes, m_TimeBase, true, FbNrCycles);
						if(rc != 0)
						{
							ErrorCounter++;
							string strMsg= m_Res.GetString("WRITEERR_DSEGMENT");
							strMsg= strMsg.Replace("&BLOCK&", j.ToString("0"));
							strMsg= strMsg.Replace("&SPUR&", (i+1).ToString());
							strMsg+= " ( rc = "+rc.ToString()+ " )";
							ShowMessage(strMsg, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							WriteToErrorFile(strMsg);
							TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, strMsg);		
							// rc -7 stops everything with -1; any other code abandons the
							// remaining blocks of this track and continues with the next one.
							if(rc != -7)
								break;
							else
								return -1;
						}
					}
				}
				if(ErrorCounter == 0)
				{
					TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_INFO, "Digitalspuren ohne Fehler geschrieben");					
				}
				else
				{
					// The count is logged at info level and written to the error file; no message
					// box is shown, since each failure was already reported.
					string strMessage = "Beim Schreiben der Digitalspuren sind " + ErrorCounter.ToString() + " Fehler aufgetreten!";
					TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_INFO, strMessage);
					WriteToErrorFile(strMessage);
					return -3;
				}
			}
			catch(Exception exc)
			{
				// Any exception ends the write with -1 after it is logged, shown and written to
				// the error file.
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, exc.Message);						
				ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				WriteToErrorFile(exc.Message);
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Fills SegmDSpuren for program nPNr from the device. Other error codes skip the rest of
		/// the current track, rc -7 returns -1, and the method otherwise returns 0, even when some
		/// tracks were skipped.
		/// </summary>
		private int ReadDigitalTracks(short nPNr)
		{
			TordeVel.ReadWriteKSx KSx = new TordeVel.ReadWriteKSx(m_Server, m_nIfc);
			for(int i = 0; i < m_nDigitaleSpuren; i++)
			{
				byte iAddr = (byte)DSpuren[i].Addr;
				short FbNr = DSpuren[i].FbNr;
				float[] fValues = new float[GBSEGM_COL];
				float[] fTimes = new float[GBSEGM_COL];
				float fStartWert= 0;
				int rc= 0;

				if(m_DeviceType == TordeVel.DEVICETYPE.KS98 || m_DeviceType == TordeVel.DEVICETYPE.KS98_1)
				{
					// Startwert lesen
					rc= KSx.ReadStartWert(iAddr, FbNr, ref fStartWert, true);
					if(rc != 0)
					{
						string strMsg= m_Res.GetString("READERR_DSTARTVALUE");
						strMsg= strMsg.Replace("&SPUR&", (i+1).ToString());
						strMsg+= " ( rc = "+rc.ToString()+ " )";
						ShowMessage(strMsg, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						WriteToErrorFile(strMsg);
						TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, strMsg);		
						// Unlike the analog read, a failed start value read only skips this track
						// unless the code is -7.
						if(rc != -7)
							continue;
						return -1;
					}
					SegmDSpuren[i, 0].SetValue= fStartWert;
					SegmDSpuren[i, 0].SegmTime= -32000;
				}

				short iSeg = (short)((m_AnzSegmente - 1) / GBSEGM_COL);
				for(int j = 0; j < ((m_AnzSegmente - 1) / GBSEGM_COL); j++)
				{
					FbNr = DProgFbNr[i, j + (nPNr - 1) * iSeg];
					// Chosen per block with the same rule as the analog read: -1 for KS98 and
					// KS98_1, the track's block number otherwise.
					short FbNrCycles= -1;

					if(m_DeviceType == TordeVel.DEVICETYPE.KS98 || m_DeviceType == TordeVel.DEVICETYPE.KS98_1)
						FbNrCycles= -1;
					else
						FbNrCycles= DSpuren[i].FbNr;

					// The true argument selects the digital variant of the device read.
					rc = KSx.ReadProgramValues(iAddr, FbNr, ref fValues, ref fTimes, m_TimeBase, true, FbNrCycles);
					if(rc != 0)
					{
						string strMsg=m_Res.GetString("READERR_DSEGMENT");
						strMsg= strMsg.Replace("&BLOCK&",j.ToString("0"));
						strMsg= strMsg.Replace("&SPUR&", (i+1).ToString());
						strMsg+= " ( rc = "+rc.ToString()+ " )";
						ShowMessage(strMsg, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						WriteToErrorFile(strMsg);
						TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, strMsg);		
						// A failed block stops the remaining blocks of this track; the next track
						// is still read, and the method can still return 0.
						if(rc != -7)
							break;
						return -1;
					}

					// Felder fuellen
					for(int segm = 0; segm < GBSEGM_COL; segm++)
					{
						// Guards against a shorter array returned through the ref parameters.
						if(segm >= fValues.Length || segm >= fTimes.Length)
						{
							break;
						}
						SegmDSpuren[i, (segm + j * GBSEGM_COL) + 1].SetValue = fValues[segm];
						// The cast truncates toward zero, so 2.7 becomes 2.
						SegmDSpuren[i, (segm + j * GBSEGM_COL) + 1].SegmTime = (int)fTimes[segm];
					}

				}
			}
			return 0;
		}
		#endregion
		//*************************************************************************************
		#region SetSizeAndPosition
		private void splitContainer1_ClientSizeChanged(object sender, EventArgs e)
		{
			// Recomputes the layout whenever the splitter's client area changes size.
			SetSizeAndPosition();
		}
	
		/// <summary>
		/// Sizes tabControl1 to the grid on the selected tab and keeps it in step with the scrolled
		/// panel. Any exception is swallowed, and m_bInitActive is cleared afterwards either way.
		/// </summary>
		private void SetSizeAndPosition()
		{
			try
			{
				// Starting height 40 plus the display height of every row of the active grid.
				int iGridHeight= 40;
				int iGridWidth= 20;			// Rowheader

				// Skips the work while an initialisation or an earlier resize is running, and
				// while minimised.
				if(m_bInitActive || this.WindowState == FormWindowState.Minimized)
					return;
				// Only tabs 0 to 2 contribute rows; any other tab leaves the height at 40.
				if(tabControl1.SelectedIndex == 0)
				{
					for(int i= 0; i < c1FG.Rows.Count; i++)
						iGridHeight+= c1FG.Rows[i].HeightDisplay;
				}
				else if(tabControl1.SelectedIndex == 1)
				{
					for(int i= 0; i < c1FG2.Rows.Count; i++)
						iGridHeight+= c1FG2.Rows[i].HeightDisplay;
				}
				else if(tabControl1.SelectedIndex == 2)
				{
					for(int i = 0; i < c1FG3.Rows.Count; i++)
						iGridHeight += c1FG3.Rows[i].HeightDisplay;
				}

				// Set before the size changes so that size events they trigger return at the check
				// above instead of recursing.
				m_bInitActive = true;
				// Negative scroll offsets move the tab control with the panel's scroll position.
				tabControl1.Left = -splitContainer1.Panel1.HorizontalScroll.Value;
				tabControl1.Top = -splitContainer1.Panel1.VerticalScroll.Value;
				if(iGridHeight > tabControl1.Height)
				{
					tabControl1.Height = iGridHeight;
				}
				// When the panel is taller than the grid, the height is set to the grid height
				// plus GBSEGM_COL, which can shrink the control set just above.
				if(splitContainer1.Panel1.Height > iGridHeight + tabControl1.Top)
				{
					tabControl1.Height = iGridHeight + GBSEGM_COL;
				}
				// Pulls the splitter up to the bottom edge of the tab control; it is never pushed
				// down here.
				if(splitContainer1.SplitterDistance > tabControl1.Height + tabControl1.Top)
				{
					splitContainer1.SplitterDistance = tabControl1.Height + tabControl1.Top;
				}

				// jetzt Breite setzen
				for(int i= 0; i < c1FG.Cols.Count; i++)
					if(c1FG.Cols[i].Visible)
						iGridWidth+= c1FG.Cols[i].WidthDisplay;
				// The width is always taken from c1FG's visible columns, whichever tab is
				// selected, plus the 20 for the row header and GBSEGM_COL extra.
				iGridWidth+= GBSEGM_COL;
				if(iGridWidth > tabControl1.Width)
				{
					tabControl1.Width= iGridWidth;
				}
				// The tab control never gets narrower than the panel.
				if(tabControl1.Width < splitContainer1.Panel1.Width)
				{
					tabControl1.Width= splitContainer1.Panel1.Width;
				}
			}
			catch
			{
			}
			m_bInitActive= false;
		}
		#endregion
		//***********************************************************************************************************
		/// <summary> PROGRAMMER COMBOBOX</summary>
		private void ProgramComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// bInitDone is false while InitProgramEditor runs, which keeps selection changes made
			// during initialisation from reloading again.
			if (ProgramComboBox.SelectedIndex >= 0 && bInitDone)
			{
                string strProgName = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                if (strProgName == null || strProgName.Trim() == "")
                {
                    return;
                }
                if (bCellsChanged)
                {
                    // Offers to save unsaved cell edits before the current program is replaced;
                    // saving is skipped on No, but the switch still happens.
                    if (ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        this.SaveMI_Click(sender, e);
                    }
                }
                string strPrgType = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
                bInitDone = false;
                strPrgType = strPrgType.Trim();
                strProgName = strProgName.Trim();
                // -1 as the number loads the program without a specific recipe number.
                InitProgramEditor(strProgName, strPrgType, -1, false, false);
                SetButtonsAndVariables();
                bInitDone = true;
            }
        }

        /// <summary>
        /// Marks the program as edited and enables both save controls, but not during
        /// initialisation or in any display mode.
        /// </summary>
        private void c1FG_CellChanged(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if (bInitDone)
            {
                if (CheckForDisplayMode())
                {
                    return;
                }
                bCellsChanged = true;
                speichernToolStripButton.Enabled = true;
                this.SaveMI.Enabled = true;
            }
        }

        /// <summary>
        /// True for Display, DISPLAYandRead and DISPLAYandWRITE; any other mode allows editing.
        /// </summary>
        private bool CheckForDisplayMode()
        {
            if (m_ARGS.Mode == EDITORMODE.Display)
            {
                return true;
            }
            if (m_ARGS.Mode == EDITORMODE.DISPLAYandRead)
            {
                return true;
            }
            if (m_ARGS.Mode == EDITORMODE.DISPLAYandWRITE)
            {
                return true;
            }
            return false;
        }

		private void ProgrammerComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (ProgrammerComboBox.SelectedIndex >= 0 && bInitDone)
				{
                    string strPrgType = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
                    if(string.IsNullOrEmpty(strPrgType))
					{
						return;
					}
                    if (bCellsChanged)
					{
						if(ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
                            this.SaveMI_Click(sender, e);
                        }
					}
					bInitDone = false;
                    // Switching programmer type empties the program and number lists and passes a
                    // null program name, so InitProgramEditor repopulates them.
                    ProgramComboBox.Items.Clear();
					PNrComboBox.Items.Clear(); 
					string strPName = null;
					InitProgramEditor(strPName, strPrgType, -1, false, false);
					SetButtonsAndVariables();
					bInitDone = true;
				}
			}
			catch(Exception exc)
			{
				ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Restores bInitDone after a failure so later selection changes are handled again.
				bInitDone = true;
			}
		}

		private void PNrComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Recipe numbers only matter for KS108 programmers; for other types this handler
				// does nothing.
				if(m_ProgType == PROGRAMMERTYPE.KS108 && bInitDone)
				{
					if(bCellsChanged)
					{
						if(ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
                            this.SaveMI_Click(sender, e);
						}
					} 
					bInitDone = false;
					string prg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
					string type = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
					// The list holds three-digit text such as "007", which converts to 7.
					short nr= Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
					InitProgramEditor(prg, type, nr, false, false);
					bInitDone = true;
				}
			}
			catch(Exception exc)
			{
				TordeVel.MESSAGE.Exception(exc.Message);
				bInitDone = true;
			}
		}

		private void statusTimer_Tick(object sender, EventArgs e)
		{
		}

		private void ShowCommStatus()
		{
			// The same status dialog opens from the OK panel's double-click and the error panel's
			// click and double-click.
			CommStatusForm statusForm= new CommStatusForm(m_CultureString, m_ConfigData, m_Res);
			statusForm.Init(m_Server);
			statusForm.ShowDialog();
		}

		private void ComOkPN_DoubleClick(object sender, EventArgs e)
		{
			ShowCommStatus();
		}

		private void ComErrorPN_Click(object sender, EventArgs e)
		{
			ShowCommStatus();
		}

		private void StatePN_DoubleClick(object sender, EventArgs e)
		{
			ServerStatusFrm statusForm= new ServerStatusFrm();
			statusForm.ShowDialog(m_Server, m_Res);
		}

		private void ComErrorPN_DoubleClick(object sender, EventArgs e)
		{
			ShowCommStatus();
		}

		/// <summary>
		/// Creates a new KS108 recipe number for the current program and either copies the edited
		/// tracks into it or starts from cleared default segments; the result is saved to the
		/// database and reloaded.
		/// </summary>
		private void toolStripButtonNewRezept_Click(object sender, EventArgs e)
		{
			try
			{
				if(m_ProgType != PROGRAMMERTYPE.KS108)
					return;

				SEGMENTKS108ANALOG[,] TempASpuren= null;
				SEGMENTKS108DIGITAL[,] TempDSpuren= null;
				bool bGetTempProg= false;

				NewRezeptNrForm RezeptDlg= new NewRezeptNrForm(m_CultureString);
				RezeptDlg.RezeptNrComboBox.Items.Clear();

				string aktPrg= (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
				string aktProgType= (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
				string neuePNr;
				short nr= 0;

				// Offers every number from 001 to 999 that the recipe number list does not already
				// contain.
				for(int i=1; i<1000; i++)
				{
					neuePNr= i.ToString("000");
					if(PNrComboBox.FindStringExact(neuePNr) == -1)
						RezeptDlg.RezeptNrComboBox.Items.Add(neuePNr);
				}

				if(RezeptDlg.ShowDialog() == DialogResult.OK)
				{
					if(RezeptDlg.RezeptNrComboBox.SelectedIndex >= 0)
					{
						nr= Convert.ToInt16(RezeptDlg.RezeptNrComboBox.Items[RezeptDlg.RezeptNrComboBox.SelectedIndex]);
						// Cleared so the selection change below does not trigger a reload through
						// PNrComboBox_SelectedIndexChanged.
						bInitDone = false;
						PNrComboBox.Items.Add(nr.ToString("000"));
						int index= PNrComboBox.FindStringExact(nr.ToString("000"));
						if(index >= 0)
						{
							if(bCellsChanged)
							{
								if(ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
								{
                                    this.SaveMI_Click(sender, e);
                                }
							}

							// Yes keeps the current track data for the new number; No clears the
							// KS108 program and sets up default segments.
							if(ShowMessage(m_Res.GetString("ASK_USEPROGRAM"), m_Res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								// A snapshot of the current KS108 tracks, taken before the
								// selection changes and copied back after it.
								TempASpuren= new GALMEVIA.SEGMENTKS108ANALOG[m_nAnalogeSpuren, m_AnzSegmente];
								TempDSpuren= new GALMEVIA.SEGMENTKS108DIGITAL[m_nDigitaleSpuren, m_AnzSegmente];
								CopyKS108Data(SegmASpurenKS108, SegmDSpurenKS108, ref TempASpuren, ref TempDSpuren);
								bGetTempProg= true;
							}
							else
							{
								ClearKS108Program();
                                InitDefaultSegments(GBCYCLES_COL);
							}
							PNrComboBox.SelectedIndex= index;
							if(bGetTempProg == true)
							{
								CopyKS108Data(TempASpuren, TempDSpuren, ref SegmASpurenKS108, ref SegmDSpurenKS108);
							}

							// Saves under the new number first, then reloads with it.
							SaveKS108ToDatabase(aktPrg, nr);
							InitProgramEditor(aktPrg, aktProgType, nr, true, false);
						}
						// Reached only when a number was selected; bInitDone stays as it was if
						// the dialog returns OK with no selection.
						bInitDone = true;
					}
				}
			}
			catch(Exception exc)
			{
				TordeVel.MESSAGE.Exception(exc.Message);
				bInitDone = true;
			}
		}

		/// <summary>
		/// Fetches the selected KS108 recipe file, named as number_program.prf, and parses it into
		/// the editor. It returns true only after a successful transfer and parse, and false when
		/// the user declines, on any error or on an exception.
		/// </summary>
		private bool ReadRezeptFromKS108()
		{
			try
			{
				string prg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                string prgType = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];
				short nr= Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
				string prgName= nr.ToString("000") + "_" + prg.Trim() + ".prf";
				string strPrgPath = SpurenKS108.Path.Trim();
                
                string strMsg= m_Res.GetString("ASK_DOWNLOADKS108");
				// In simulation mode the question text differs and the file is read from the
				// simulation path instead of being transferred.
				if(simCommMI.Checked)
				{
					strMsg= m_Res.GetString("ASK_DOWNLOADKS108SIM");
				}
				strMsg= strMsg.Replace("$REZEPT$", prgName);
				if(ShowMessage(strMsg, "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
				{
					int errLine;
					if(simCommMI.Checked)
					{
						strPrgPath = m_SimulationPath.Trim() + "\\" + SpurenKS108.RecDir.Trim();
						// ParseRezeptFile returns 0 on success, otherwise the number of the line
						// whose format is wrong.
						errLine = ParseRezeptFile(strPrgPath + "\\" + prgName);
						if(errLine != 0)
						{
							ShowMessage("Rezeptdatei hat falsches Format. Zeile " + errLine.ToString(), "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return false;
						}
						ShowMessage(m_Res.GetString("MSG_DOWNLOADSIM108OK"), "Download", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return true;
					}

					if (m_Server != null)
					{
                        // The transfer is a command protocol on one server item per interface: a
                        // start command naming the recipe directory and file, repeated next-chunk
                        // requests, each followed by a read of the same item, and an end command.
                        string strWriteItem = "StartDownloadFile: " + SpurenKS108.RecDir.Trim() + "/" + prgName;
                        Opc.Da.Item[] aWrite = new Opc.Da.Item[1];
						aWrite[0] = new Opc.Da.Item() { ItemName = "PELRAVEL_Internals/KS108EngTool_" + m_nIfc.ToString(), ItemPath = null, ClientHandle = ("PELRAVEL_Internals/KS108EngTool_" + m_nIfc.ToString()).GetHashCode() };

						Opc.Da.ItemValue[] valuesWrite = new Opc.Da.ItemValue[1] { new Opc.Da.ItemValue() { ItemName = "PELRAVEL_Internals/KS108EngTool_" + m_nIfc.ToString(), ItemPath = null, ClientHandle = ("PELRAVEL_Internals/KS108EngTool_" + m_nIfc.ToString()).GetHashCode(), Value = System.Text.Encoding.Default.GetBytes(strWriteItem) } };

                        // Only an S_OK result for the start command begins the transfer; otherwise
                        // the diagnostic text and ResultID are shown.
                        Opc.IdentifiedResult[] resultsWrite = m_Server.Write(valuesWrite);

						if(resultsWrite != null && resultsWrite.Length > 0 && resultsWrite[0].ResultID == Opc.ResultID.S_OK)
						{
							strPrgPath= SpurenKS108.Path.Trim();
							if(File.Exists(strPrgPath + "\\" + prgName))
							{
								// Any older local copy is deleted and the file is recreated, so
								// received chunks are never appended to old content.
								File.Delete(strPrgPath + "\\" + prgName);
							}
							StreamWriter sw= new StreamWriter(strPrgPath + "\\" + prgName, false, Encoding.Default);

							bool bContinue= true;
							while(bContinue == true)
							{
								// Each pass asks for the next chunk by writing the command, then
								// reads the chunk from the same item.
								valuesWrite[0].Value = System.Text.Encoding.Default.GetBytes("DownloadNextBytes"); 
								resultsWrite = m_Server.Write(valuesWrite);
								if(resultsWrite == null || resultsWrite.Length <= 0 || resultsWrite[0].ResultID != Opc.ResultID.S_OK)
								{
									strMsg= m_Res.GetString("MSG_ERRORDOWNLOADING");
									ShowMessage(strMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									// On every failure path the end command is still sent and the
									// partial file is flushed and closed before returning false.
									valuesWrite[0].Value = System.Text.Encoding.Default.GetBytes("EndDownloadFile"); 
									resultsWrite = m_Server.Write(valuesWrite);
									sw.Flush();
									sw.Close();
									return false;
								}

								Opc.Da.ItemValueResult[] readResults= m_Server.Read(aWrite);
								if(readResults != null && readResults.Length > 0 && readResults[0].ResultID == Opc.ResultID.S_OK)
								{
									// A chunk counts only when it arrives as a byte array with
									// Good quality; any other value ends the download as an error.
									if(readResults[0].Value != null && readResults[0].Value.GetType() == typeof(byte[]) && readResults[0].Quality == Opc.Da.Quality.Good)
									{
										string strLine= System.Text.Encoding.Default.GetString((byte[])readResults[0].Value);
										// The transfer ends when the text contains the end marker
										// or begins with five NUL characters; such a chunk is not
										// written to the file.
										if(strLine.IndexOf("NoMoreBytesToDownload") != -1 || strLine.StartsWith("\0\0\0\0\0", StringComparison.Ordinal))
										{
											valuesWrite[0].Value = System.Text.Encoding.Default.GetBytes("EndDownloadFile"); 
											resultsWrite = m_Server.Write(valuesWrite);
											bContinue= false;
										}
										else
										{
											// Chunks are decoded with the system default encoding
											// and written unchanged, without added line breaks.
											sw.Write(strLine);
										}
									}
									else
									{
										strMsg= m_Res.GetString("MSG_ERRORDOWNLOADING");
										if(readResults != null && readResults.Length > 0)
										{
											if(!string.IsNullOrEmpty(readResults[0].DiagnosticInfo))
											{
												strMsg+= "\n\r" + readResults[0].DiagnosticInfo;
											}
											strMsg+= "\n\r" + "ResultID= " + readResults[0].ResultID.ToString();
										}
										ShowMessage(strMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
										valuesWrite[0].Value = System.Text.Encoding.Default.GetBytes("EndDownloadFile"); 
										resultsWrite = m_Server.Write(valuesWrite);
										sw.Flush();
										sw.Close();
										return false;
									}
								}
								else
								{
									// Reached when the chunk read itself did not report S_OK; the
									// message is built from the last write result, not from the
									// read.
									strMsg= m_Res.GetString("MSG_ERRORDOWNLOADING");
									if(resultsWrite != null && resultsWrite.Length > 0)
									{
										if(!string.IsNullOrEmpty(resultsWrite[0].DiagnosticInfo))
										{
											strMsg+= "\n\r" + resultsWrite[0].DiagnosticInfo;
										}
										strMsg+= "\n\r" + "ResultID= " + resultsWrite[0].ResultID.ToString();
									}
									ShowMessage(strMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									valuesWrite[0].Value = System.Text.Encoding.Default.GetBytes("EndDownloadFile"); 
									resultsWrite = m_Server.Write(valuesWrite);
									sw.Flush();
									sw.Close();
									return false;
								}
							}

							// The file is closed before the end command so it is complete on disk
							// when it is parsed below.
							sw.Flush();
							sw.Close();
							valuesWrite[0].Value = System.Text.Encoding.Default.GetBytes("EndDownloadFile"); 
							resultsWrite = m_Server.Write(valuesWrite);
							// A failed end command is reported and returns false without parsing
							// the file that was received.
							if(resultsWrite == null || resultsWrite.Length <= 0 || resultsWrite[0].ResultID != Opc.ResultID.S_OK)
							{
								strMsg= m_Res.GetString("MSG_ERRORENDDOWNLOAD");
								if(resultsWrite != null && resultsWrite.Length > 0)
								{
									if(!string.IsNullOrEmpty(resultsWrite[0].DiagnosticInfo))
									{
										strMsg+= "\n\r" + resultsWrite[0].DiagnosticInfo;
									}
									strMsg+= "\n\r" + "ResultID= " + resultsWrite[0].ResultID.ToString();
								}
								ShowMessage(strMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
								return false;
							}

							// The downloaded file is parsed from SpurenKS108.Path, the same folder
							// it was written to.
							errLine = ParseRezeptFile(strPrgPath + "\\" + prgName);
							if(errLine != 0)
							{
								ShowMessage("Rezeptdatei hat falsches Format. Zeile " + errLine.ToString(), "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return false;

							}
							ShowMessage(m_Res.GetString("MSG_DOWNLOADOK"), "Download", MessageBoxButtons.OK, MessageBoxIcon.Information);
							return true;
						}
						else
						{
							strMsg= m_Res.GetString("MSG_ERRORSTARTDOWNLOAD");
							if(resultsWrite != null && resultsWrite.Length > 0)
							{
								if(!string.IsNullOrEmpty(resultsWrite[0].DiagnosticInfo))
								{
									strMsg+= "\n\r" + resultsWrite[0].DiagnosticInfo;
								}
								strMsg+= "\n\r" + "ResultID= " + resultsWrite[0].ResultID.ToString();
							}
							ShowMessage(strMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return false;
						}
					}
					else
					{
						// Without a server connection nothing is transferred and the user is told
						// so.
						ShowMessage(m_Res.GetString("NO_SERVER"), "Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
			}
			catch(Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED19) Exception: "+exc.Message);
				ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Also the result when the user answers No to the download question.
			return false;
		}

	}
}
