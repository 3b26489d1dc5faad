/*
 * Fills the program editor grid from the SegmSpuren3504 segment array, with segment i shown in
 * grid row i + 2. For each segment up to and including the first EndProg or unrecognised type, it
 * first greys the whole row and marks it DONT_EDIT. It then re-enables only the cells that belong
 * to that segment type and adjusts the segment's ramp rate, duration, targets and GoBack fields in
 * place before writing them to the grid. Along the way it keeps a running absolute program time
 * that also counts the segments a GoBack segment repeats. Rows after the end segment are hidden,
 * and the GoBack columns are shown only if some segment is a GoBack. Finally it sets every digital
 * check cell, auto-sizes the columns and repositions the form, and any exception is logged and
 * shown in a message box.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace GALMEVIA
{
	internal partial class ProgramEditor : System.Windows.Forms.Form
	{
		// ************************************************************************************
		//  Diese Funktion fuellt das Editorgrid mit den Programmparametern des 3504
		// ************************************************************************************
		private void FillEditorGrid3504()
		{
			try
			{
				System.Single fSegmentTarget;
				System.Boolean  bGoBackEnabled = false;
				System.Int32    i, j;
				System.Int32    iOffset = 0;
				System.Int32    iDigOffset;
				System.Int64    lAbsolutPrgTime = 0;
				int  iTimeFactor;
				CellRange MySpecCells;

				// Factor used in the rate/duration conversions: 1 for RampInMinutes, 60 for
				// RampInHours, and 3600 for any other RampUnits value. Example: a change of 30
				// over a Duration of 60 with RampInHours gives a rate of 30 / 60 * 60 = 30.
				iTimeFactor = ProgPara3504.RampUnits == (short)TordeVel.TemperatureBase.RampInMinutes ? 1 : 
						(ProgPara3504.RampUnits == (short)TordeVel.TemperatureBase.RampInHours) ? 60 : 3600;

				// Spalte 4 zentriert darstellen
				MySpecCells = c1FG.GetCellRange(2, iOffset + 4, c1FG.Rows.Count - 1, iOffset + 4);
				// Applies to every segment row; the ramp, soak and GotoSeg cases later assign
				// their own style to column 4 for their rows, which replaces this one.
				MySpecCells.Style = c1FG.Styles["CENTERALIGN"];

				// Set by the EndProg/default case; after that, every later segment's row is hidden
				// in the else branch.
				System.Boolean bEndReached = false;

				// Segment 0 is always shown but skips the type handling, because every case reads
				// segment i - 1. Only its targets are written, at the end of this block.
				for (i = 0; i < SegmSpuren3504.Length; i++)
				{
					// der erste Segment ist allways valid
					if (bEndReached == false || i == 0)
					{
						c1FG.Rows[i + 2].Visible = true; // show row

						// falls es sich nicht um einen ersten Segment handelt

						if (i > 0)
						{
							//  setze alle Spalten der Zeile auf die graue Darstellung

							for (j = 1; j < c1FG.Cols.Count - iOffset; j++)
							{
								// Greys every column of the row and marks it DONT_EDIT, so that
								// only the cells a case below sets back to DO_EDIT stay editable.
								// Check cells right of USERVAL_COL are cleared so stale checks
								// from an earlier fill do not remain.
								MySpecCells = c1FG.GetCellRange(i + 2, iOffset + j, i + 2, iOffset + j);
								MySpecCells.Style = c1FG.Styles["GREY"];
								MySpecCells.UserData = DONT_EDIT;
								// setze die Kontrollkaestchen-Cells zurueck
								if (j > USERVAL_COL) {  c1FG.SetCellCheck(i + 2, j, CheckEnum.None);  }
							}

							// Each case enables its own set of columns and normalises the
							// segment's fields. EndProg and any unknown type fall into the final
							// case, which ends the visible program.
							switch (SegmSpuren3504[i].SegType)
							{
								case (Int16)TordeVel.TemperatureBase.Ramp :													//  Ramp
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 3, i + 2, iOffset + 3);
									MySpecCells.Style = c1FG.Styles["TIMECELLS"];
									MySpecCells.UserData = DO_EDIT;
								
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 2, i + 2, iOffset + 2);
									MySpecCells.Style = c1FG.Styles["SegmentType"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 4, i + 2, iOffset + 4);
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 5, i + 2, iOffset + 5);
									MySpecCells.Style = c1FG.Styles["Holdback"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + USERVAL_COL, i + 2, iOffset + USERVAL_COL);
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									// fuer zweiten Temperaturspur
									if (m_nAnalogeSpuren > 1)
									{
										MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 7, i + 2, iOffset + 7);
										MySpecCells.Style = c1FG.Styles["ValueInput"];
										MySpecCells.UserData = DO_EDIT;

										MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 8, i + 2, iOffset + 8);
										MySpecCells.Style = c1FG.Styles["Holdback"];
										MySpecCells.UserData = DO_EDIT;
									}

									// Korrekturen bei der Syntaxprüfung

									if (SegmSpuren3504[i].Duration < 0) { SegmSpuren3504[i].Duration = -32768; }  

									//	 im Ramp-Segment sind Schleifen nicht erlaubt
									SegmSpuren3504[i].GobackCycles = -32768;
									SegmSpuren3504[i].GobackSeg = -32768;

									// Change of target 1 relative to the previous segment; i > 0
									// here, so i - 1 is a valid index.
									fSegmentTarget = SegmSpuren3504[i].TargetSP1 - SegmSpuren3504[i - 1].TargetSP1;
									// A zero change over a zero duration would give 0/0 = NaN, so
									// a small rate of 0.001 is stored instead. A nonzero change
									// over zero duration still divides and yields an infinite
									// rate.
									if (fSegmentTarget == 0 && SegmSpuren3504[i].Duration == 0) {  SegmSpuren3504[i].Ramprate = (Single)0.001;  }
									else
									{
										// Ramp segments derive the rate from the duration, the
										// inverse of the soak case. Example: previous target 40,
										// this target 100, Duration 120, minutes units: 60 / 120 *
										// 1 = 0.5.
										SegmSpuren3504[i].Ramprate = fSegmentTarget / SegmSpuren3504[i].Duration * iTimeFactor;
									}
									// digitale Spuren darstellen
									if (m_nDigitaleSpuren > 0)
									{
										// Digital outputs occupy 8 columns per digital track,
										// starting right after USERVAL_COL. For example, 2 tracks
										// use USERVAL_COL + 1 to USERVAL_COL + 16. Each check
										// reflects Get3504BitValue for this segment and bit.
										iDigOffset = iOffset + USERVAL_COL + 1;
										MySpecCells = c1FG.GetCellRange(i + 2, iDigOffset, i + 2, iDigOffset + (8 * m_nDigitaleSpuren) - 1);
										MySpecCells.Style = c1FG.Styles["White"];
										MySpecCells.UserData = DO_EDIT;

										for (j = 0; j < 8 * m_nDigitaleSpuren; j++)
										{
											c1FG.SetCellCheck(i + 2, iDigOffset + j, Get3504BitValue(i, j) ? CheckEnum.Checked : CheckEnum.Unchecked);
										}
									}
									
									break;
														
								case (Int16)TordeVel.TemperatureBase.Soak :												//  Soak 
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 6, i + 2, iOffset + 6);								// Temp. 1
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;
									
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 4, i + 2, iOffset + 4);								// Rate
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 2, i + 2, iOffset + 2);								// Segment Typ
									MySpecCells.Style = c1FG.Styles["SegmentType"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 5, i + 2, iOffset + 5);								// Holdback
									MySpecCells.Style = c1FG.Styles["Holdback"];
									MySpecCells.UserData = DO_EDIT;

									if (m_nAnalogeSpuren > 1)
									{
										MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 7, i + 2, iOffset + 7);							// Temp 2
										MySpecCells.Style = c1FG.Styles["ValueInput"];
										MySpecCells.UserData = DO_EDIT;

										MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 8, i + 2, iOffset + 8);							// Holdback
										MySpecCells.Style = c1FG.Styles["Holdback"];
										MySpecCells.UserData = DO_EDIT;
									}

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + USERVAL_COL, i + 2, iOffset + USERVAL_COL);			// Benutzerwert
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									// Korrekturen bei der Syntaxprüfung
									if (SegmSpuren3504[i].Ramprate == (Single)0) { SegmSpuren3504[i].Ramprate = 0; }
									SegmSpuren3504[i].GobackCycles = -32768;
									SegmSpuren3504[i].GobackSeg = -32768;

									fSegmentTarget = SegmSpuren3504[i].TargetSP1 - SegmSpuren3504[i - 1].TargetSP1;

									// falls das Soak-Segment einen Endwert hat, der niedriger ist als der Anfangswert, so wird die Rampe negativ

									if (SegmSpuren3504[i].Ramprate == Single.NegativeInfinity)   { SegmSpuren3504[i].Ramprate = -1; }
									else if (SegmSpuren3504[i].Ramprate == Single.PositiveInfinity) { SegmSpuren3504[i].Ramprate = 1;  }

									// Forces the rate's sign to match the direction of the target
									// change. Example: previous 200, this 150, stored rate 5 gives
									// fSegmentTarget -50, so the rate becomes -5.
									if (fSegmentTarget >= 0  && SegmSpuren3504[i].Ramprate < 0) { SegmSpuren3504[i].Ramprate *= -1; }
									else if (fSegmentTarget < 0 && SegmSpuren3504[i].Ramprate > 0){ SegmSpuren3504[i].Ramprate *= -1; }

									//  negative Werte bei Soak sind im Programm möglich 
									if (SegmSpuren3504[i].Ramprate != 0)
										SegmSpuren3504[i].Duration = (int)(fSegmentTarget / SegmSpuren3504[i].Ramprate * iTimeFactor);

									// digitale Spuren darstellen
									if (m_nDigitaleSpuren > 0)
									{
										iDigOffset = iOffset + USERVAL_COL + 1;
										MySpecCells = c1FG.GetCellRange(i + 2, iDigOffset, i + 2, iDigOffset + (8 * m_nDigitaleSpuren) - 1);
										MySpecCells.Style = c1FG.Styles["White"];
										MySpecCells.UserData = DO_EDIT;

										for (j = 0; j < 8 * m_nDigitaleSpuren; j++)
										{
											c1FG.SetCellCheck(i + 2, iDigOffset + j, Get3504BitValue(i, j) ? CheckEnum.Checked : CheckEnum.Unchecked);
										}
									}

									break;

								case (Int16)TordeVel.TemperatureBase.Hold :											// Hold
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 3, i + 2, iOffset + 3);								// gearbeitete Zeit TimeCell
									MySpecCells.Style = c1FG.Styles["TIMECELLS"];
									MySpecCells.UserData = DO_EDIT;
								
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 2, i + 2, iOffset + 2);								// Segment Typ
									MySpecCells.Style = c1FG.Styles["SegmentType"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + USERVAL_COL, i + 2, iOffset + USERVAL_COL);			// Benutzerwert
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									// Korrekturen bei der Syntaxprüfung
									SegmSpuren3504[i].TargetSP1 = SegmSpuren3504[i - 1].TargetSP1;							// TargetSP1 wird dem des Vorgängers gleich gesetzt
									SegmSpuren3504[i].Holdback1 = SegmSpuren3504[i - 1].Holdback1;							// Holdback1 wird dem des Vorgängers gleich gesetzt

									// falls zweite Temp-Spur aktiv
									if (m_nAnalogeSpuren > 1)
									{
										SegmSpuren3504[i].TargetSP2 = SegmSpuren3504[i - 1].TargetSP2;						// TargetSP2 wird dem des Vorgängers gleich gesetzt
										SegmSpuren3504[i].Holdback2 = SegmSpuren3504[i - 1].Holdback2;						// Holdback2 wird dem des Vorgängers gleich gesetzt
									}

									SegmSpuren3504[i].Ramprate = 0;															// Ramp wird 0 gesetzt
									SegmSpuren3504[i].GobackCycles = -32768;												// im Hold-Segment sind Schleifen nicht erlaubt
									SegmSpuren3504[i].GobackSeg = -32768;

									// digitale Spuren darstellen
									if (m_nDigitaleSpuren > 0)
									{
										iDigOffset = iOffset + USERVAL_COL + 1;
										MySpecCells = c1FG.GetCellRange(i + 2, iDigOffset, i + 2, iDigOffset + (8 * m_nDigitaleSpuren) - 1);
										MySpecCells.Style = c1FG.Styles["White"];
										MySpecCells.UserData = DO_EDIT;

										for (j = 0; j < 8 * m_nDigitaleSpuren; j++)
										{
											c1FG.SetCellCheck(i + 2, iDigOffset + j, Get3504BitValue(i, j) ? CheckEnum.Checked : CheckEnum.Unchecked);
										}
									}
									break;

								case (Int16)TordeVel.TemperatureBase.GotoSeg :									// GotoS
									// Das Gotosegment hängt vom Zielwert des vorherigen Segmentes ab.
									// Je nach Richtung wird die Rampe auf +/- unendlich bzw. 0 gesetzt.
									if (SegmSpuren3504[i].TargetSP1 > SegmSpuren3504[i - 1].TargetSP1)
									{
										SegmSpuren3504[i].Ramprate = Single.PositiveInfinity;
									}
									else if (SegmSpuren3504[i].TargetSP1 < SegmSpuren3504[i - 1].TargetSP1)
									{
										SegmSpuren3504[i].Ramprate = Single.NegativeInfinity;
									}
									else
									{
										SegmSpuren3504[i].Ramprate = 0;
									}
									SegmSpuren3504[i].Duration = 0;															// Duration
								
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 4, i + 2, iOffset + 4);								// Target 1
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;
								
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 2, i + 2, iOffset + 2);								// Segment Typ
									MySpecCells.Style = c1FG.Styles["SegmentType"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 5, i + 2, iOffset + 5);								// Holdback
									MySpecCells.Style = c1FG.Styles["Holdback"];
									MySpecCells.UserData = DO_EDIT;

									// falls zweite Temperaturspur aktiv
									if (m_nAnalogeSpuren > 1)
									{
										MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 7, i + 2, iOffset + 7);							// Target 2
										MySpecCells.Style = c1FG.Styles["ValueInput"];
										MySpecCells.UserData = DO_EDIT;

										MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 8, i + 2, iOffset + 8);							// Holdback
										MySpecCells.Style = c1FG.Styles["Holdback"];
										MySpecCells.UserData = DO_EDIT;
									}
									
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + USERVAL_COL, i + 2, iOffset + USERVAL_COL);			// Benutzerwert
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									// digitale Spuren darstellen
									if (m_nDigitaleSpuren > 0)
									{
										iDigOffset = iOffset + USERVAL_COL + 1;
										MySpecCells = c1FG.GetCellRange(i + 2, iDigOffset, i + 2, iDigOffset + (8 * m_nDigitaleSpuren) - 1);
										MySpecCells.Style = c1FG.Styles["White"];
										MySpecCells.UserData = DO_EDIT;

										for (j = 0; j < 8 * m_nDigitaleSpuren; j++)
										{
											c1FG.SetCellCheck(i + 2, iDigOffset + j, Get3504BitValue(i, j) ? CheckEnum.Checked : CheckEnum.Unchecked);
										}
									}

									//  im Goto-Segment sind Schleifen nicht erlaubt
									SegmSpuren3504[i].GobackCycles = -32768;
									SegmSpuren3504[i].GobackSeg = -32768;
									break;

								case (int)TordeVel.TemperatureBase.GoBack :  //GotoSegment im Programmanteil
									// Records that at least one GoBack segment exists, so the
									// GoBack columns are made visible after the loop. GobackSeg
									// and GobackCycles are kept as stored and made editable here.
									bGoBackEnabled = true;

									SegmSpuren3504[i].Ramprate = 0f;															// Ramp
									SegmSpuren3504[i].Duration = 0;							// Duration
									SegmSpuren3504[i].TargetSP1 = 0f;							// Ziel-T1

									// The value 0 just written is overwritten here, so a GoBack
									// segment carries the previous segment's target and holdback.
									SegmSpuren3504[i].TargetSP1 = SegmSpuren3504[i - 1].TargetSP1;							// TargetSP1 wird dem des Vorgaengers gleich gesetzt
									SegmSpuren3504[i].Holdback1 = SegmSpuren3504[i - 1].Holdback1;							// Holdback1 wird dem des Vorgaengers gleich gesetzt

									// falls zweite Temperaturspur aktiv
									if (m_nAnalogeSpuren > 1)
									{
										SegmSpuren3504[i].TargetSP2 = SegmSpuren3504[i - 1].TargetSP2;					//Ziel-T2
										SegmSpuren3504[i].Holdback2 = SegmSpuren3504[i - 1].Holdback2;					//Holdback 2
									}

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 2, i + 2, iOffset + 2);								// Segment Typ
									MySpecCells.Style = c1FG.Styles["SegmentType"];
									MySpecCells.UserData = DO_EDIT;

									// Zeitzelle wird nicht dargestellt, da duration=0
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + GBSEGM_COL, i + 2, iOffset + GBSEGM_COL);				// GBSegment
									MySpecCells.Style = c1FG.Styles["Value1Input"];
									MySpecCells.UserData = DO_EDIT;
									
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + GBCYCLES_COL, i + 2, iOffset + GBCYCLES_COL);			// GBCycles
									MySpecCells.Style = c1FG.Styles["Value1Input"];
									MySpecCells.UserData = DO_EDIT;

									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + USERVAL_COL, i + 2, iOffset + USERVAL_COL);			// Benutzerwert
									MySpecCells.Style = c1FG.Styles["ValueInput"];
									MySpecCells.UserData = DO_EDIT;

									// digitale Spuren darstellen
									if (m_nDigitaleSpuren > 0)
									{
										iDigOffset = iOffset + USERVAL_COL + 1;
										MySpecCells = c1FG.GetCellRange(i + 2, iDigOffset, i + 2, iDigOffset + (8 * m_nDigitaleSpuren) - 1);
										MySpecCells.Style = c1FG.Styles["White"];
										MySpecCells.UserData = DO_EDIT;

										for (j = 0; j < 8 * m_nDigitaleSpuren; j++)
										{
											c1FG.SetCellCheck(i + 2, iDigOffset + j, Get3504BitValue(i, j) ? CheckEnum.Checked : CheckEnum.Unchecked);
										}
									}

									break;

								case (Int16)TordeVel.TemperatureBase.EndProg :							//  Ende der Bedienung
								// EndProg and any unrecognised type end the program here: only the
								// end type and segment type cells are editable, and bEndReached
								// hides all following rows.
								default :
									SegmSpuren3504[i].Duration = 0;
									SegmSpuren3504[i].Ramprate = 0;

									SegmSpuren3504[i].GobackCycles = -32768;
									SegmSpuren3504[i].GobackSeg = -32768;
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + ENDTYPE_COL, i + 2, iOffset + ENDTYPE_COL);			// EndeTyp
									MySpecCells.Style = c1FG.Styles["ENDTYPE"];
									MySpecCells.UserData = DO_EDIT;
									MySpecCells = c1FG.GetCellRange(i + 2, iOffset + 2, i + 2, iOffset + 2);								// Segment Typ
									MySpecCells.Style = c1FG.Styles["SegmentType"];
									MySpecCells.UserData = DO_EDIT;

									// digitale Spuren darstellen
									if (m_nDigitaleSpuren > 0)
									{
										iDigOffset = iOffset + USERVAL_COL + 1;
										MySpecCells = c1FG.GetCellRange(i + 2, iDigOffset, i + 2, iDigOffset + (8 * m_nDigitaleSpuren) - 1);
										MySpecCells.Style = c1FG.Styles["White"];
										MySpecCells.UserData = DO_EDIT;

										for (j = 0; j < 8 * m_nDigitaleSpuren; j++)
										{
											c1FG.SetCellCheck(i + 2, iDigOffset + j, Get3504BitValue(i, j) ? CheckEnum.Checked : CheckEnum.Unchecked);
										}
									}

									bEndReached = true;

									break;
							}

							// falls der Rate-Wert einen NaN-Status erhalten hat, so wird er auf 0 gesetzt
							if (Single.IsNaN(SegmSpuren3504[i].Ramprate)) {SegmSpuren3504[i].Ramprate = 0;}
							
							c1FG[i + 2, iOffset + 3] = timeString(SegmSpuren3504[i].Duration);
							
							// berechne absolute Zeit des Programmes
							if (SegmSpuren3504[i].Duration >= 0) { lAbsolutPrgTime += SegmSpuren3504[i].Duration; }

							if (SegmSpuren3504[i].SegType == (Int16)TordeVel.TemperatureBase.GoBack)
							{
								//  die Zeiten der wiederholten Segmente fuer jeden GoBack-Zyklus addieren

								for (j = 0; j < SegmSpuren3504[i].GobackCycles; j++)
								{
									for (int k = SegmSpuren3504[i].GobackSeg; k < i; k++)
									{
										if (SegmSpuren3504[k].Duration >= 0)
											lAbsolutPrgTime += SegmSpuren3504[k].Duration;
									}
								}
							}

							// Column 1 holds the running program time up to and including this
							// segment.
							c1FG[i + 2, 1] = timeString(lAbsolutPrgTime);
							// The rate is written to both columns 6 and 9 with three decimals.
							c1FG[i + 2, iOffset + 6] = SegmSpuren3504[i].Ramprate.ToString("0.000");
							c1FG[i + 2, iOffset + 9] = SegmSpuren3504[i].Ramprate.ToString("0.000");

							SetCellToCombolistItem(i + 2, iOffset + 2, SegmSpuren3504[i].SegType);

							c1FG[i + 2, iOffset + GBSEGM_COL] = GetDisplayObject(SegmSpuren3504[i].GobackSeg);
							c1FG[i + 2, iOffset + GBCYCLES_COL] = GetDisplayObject(SegmSpuren3504[i].GobackCycles);

							SetCellToCombolistItem(i + 2, iOffset + 5, SegmSpuren3504[i].Holdback1);				// holdback 1

							SetCellToCombolistItem(i + 2, iOffset + 8, SegmSpuren3504[i].Holdback2);				// holdback 2

							SetCellToCombolistItem(i + 2, iOffset + ENDTYPE_COL, SegmSpuren3504[i].EndType);				// EndTyp
						
							// Benutzerwert
							c1FG[i + 2, iOffset + USERVAL_COL] = GetDisplayObject(SegmSpuren3504[i].UserVal);					
						}
						// Runs for every shown row, including segment 0, which gets only these two
						// cells from the loop.
						c1FG[i + 2, iOffset + 4] = GetDisplayObject(SegmSpuren3504[i].TargetSP1);								// ZielTemp 1
					
						c1FG[i + 2, iOffset + 7] = GetDisplayObject(SegmSpuren3504[i].TargetSP2);								// Ziel Temp 2
					}
					else
					{
						// A hidden row still receives its duration text, but its type and target 1
						// cells are emptied.
						c1FG[i + 2, iOffset + 3] = timeString(SegmSpuren3504[i].Duration);
						c1FG[i + 2, iOffset + 2] = "";
						c1FG[i + 2, iOffset + 4] = "";
						c1FG.Rows[i + 2].Visible = false; // hide row
					}


				}	// Ende loop MyEditorSegments

				//  GoBack-Spalten nur anzeigen, wenn ein GoBack-Segment vorhanden ist
				c1FG.Cols[GBCYCLES_COL + iOffset].Visible = bGoBackEnabled;
				c1FG.Cols[GBSEGM_COL + iOffset].Visible = bGoBackEnabled;

				
				// Shifts the base so that iOffset + 1 + p addresses the digital columns. This pass
				// sets the checks for every segment, including segment 0 and hidden rows, which
				// the cases above do not reach. With no digital tracks the inner loop runs zero
				// times.
				iOffset += USERVAL_COL;
				for (System.Int16 n = 0; n < SegmSpuren3504.Length; n++)
				{
					for (System.Int16 p = 0; p < 8 * m_nDigitaleSpuren; p++)
					{
						c1FG.SetCellCheck(n + 2, iOffset + 1 + p, Get3504BitValue(n, p) ? CheckEnum.Checked : CheckEnum.Unchecked);
					}
				}

				iOffset += 3;

				// falls der Inhalt der Cells groeser als die der Header ist, resize die Gesamtcolumns
				c1FG.AutoSizeCols();
				SetSizeAndPosition();
			}
			catch (Exception exc)
			{
				// Failures end the fill where they occur. The grid and SegmSpuren3504 keep
				// whatever was already written or changed, and the message is logged and then
				// shown to the user.
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR,"(NI-PED4) Exception: "+exc.Message);
				ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
