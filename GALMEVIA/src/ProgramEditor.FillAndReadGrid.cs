/*
 * Moves segment data for the program editor form between the in-memory segment arrays and the
 * C1FlexGrid controls, in two grid layouts: a KS108 layout (SegmASpurenKS108/SegmDSpurenKS108) and
 * a plain layout (SegmASpuren/SegmDSpuren). The Fill methods write the arrays into c1FG, and some
 * also change the arrays by deriving a gradient from a time or a time from a gradient. The Read
 * methods parse the same cells back, so each Fill/Read pair must use the same column offsets, with
 * grid row i+2 always holding segment i. Shared state includes m_AnzSegmente, the track counts and
 * the -32000 marker that the Clear methods store for a segment time with no value. The additional
 * parameter grid c1FG3 is filled and read separately, one parameter per row.
 */
using System;
using System.IO;//Für die Streams
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using TordeVel;

namespace GALMEVIA
{
    #region ProgramEditor
    //___________________________________________________________________________________
    //
    //  Class ProgramEditor
    //  Desc: Formular das zum editieren der Programme webendet wird.
    // 
    //___________________________________________________________________________________
    internal partial class ProgramEditor
        : System.Windows.Forms.Form
    {
        #region KS108
        /// <summary>
        /// Writes every KS108 track into c1FG and updates the segment structs on the way. Analog
        /// track j uses columns 5*j+3 to 5*j+7 (type, segment time, set value, bandwidth,
        /// gradient), so track 0 uses 3 to 7 and track 1 uses 8 to 12. Column 1 holds track 0's
        /// names and column 2 its cumulative time. Digital tracks follow with three columns each.
        /// </summary>
        private void FillEditorGridKS108()
        {
            try
            {
                int i;
                int j;
                int col;
                
                // Running total of track 0's segment times only, shown in column 2; the other
                // tracks do not add to it.
                long segTime = 0; //KS108: sum 

                col = 0;
                for (j = 0; j < m_nAnalogeSpuren; j++)
                {


                    // Centers the set value and bandwidth columns of this track for every data
                    // row; the rows below are styled per segment.
                    CellRange cellrg = c1FG.GetCellRange(2, col + 5, c1FG.Rows.Count-1, col + 5);
                    cellrg.Style = c1FG.Styles["CENTERALIGN"];
                    cellrg = c1FG.GetCellRange(2, col + 6,c1FG.Rows.Count - 1, col + 6);
                    cellrg.Style = c1FG.Styles["CENTERALIGN"];

                    // Set once a segment with a type outside 0 to 7 is met; every later row of
                    // this track is then shown as unused. It is reset for each track.
                    bool lastsegment = false;                   

                    for (i = 0; i < m_AnzSegmente; i++)
                    {                      

                        // Segment names come only from track 0 and go into the shared column 1.
                        if (j == 0)
                        {                            
                           c1FG[i + 2, 1] = SegmASpurenKS108[j,i].Name;
                        }

                        // Row 0 is always shown as the start point. A later row is shown only
                        // while its time is not the -32000 marker and no end segment has come
                        // before it in this track.
                        if (((SegmASpurenKS108[j, i].SegmTime != -32000) && !lastsegment) || (i==0))
                        {

                            // make row visible
                            this.c1FG.Rows[i + 2].Visible = true;

                            //Fill gradient from segment value differences and segment time
                            if (i > 0)
                            {
                                // The type decides which of time (col+4) and gradient (col+7) is
                                // entered and which is derived; the derived cell gets the Grey
                                // style and DONT_EDIT.
                                switch (SegmASpurenKS108[j, i].Type)
                                {
                                    case 0://Linear
                                    case 4://ModificatorLinear
                                        // Linear types take the time as input, so the gradient
                                        // cell is locked and the time cell is made editable.
                                        CellRange cellrg7 = c1FG.GetCellRange(i + 2, col + 7, i + 2, col + 7);
                                        cellrg7.Style = c1FG.Styles["Grey"];
                                        cellrg7.UserData = DONT_EDIT;

                                        cellrg7 = c1FG.GetCellRange(i + 2, col + 4, i + 2, col + 4);
                                        cellrg7.Style = c1FG.Styles["TIMECELLS"];
                                        cellrg7.UserData = DO_EDIT;


                                        // A negative time, such as the -32000 marker, is stored as
                                        // 0 before it is used in the division below.
                                        if (SegmASpurenKS108[j, i].SegmTime < 0)
                                        {
                                            SegmASpurenKS108[j, i].SegmTime = 0;
                                        }	



                                        float diff = SegmASpurenKS108[j, i].SetValue - SegmASpurenKS108[j, i - 1].SetValue;

                                        // Avoids 0/0 when the value does not change and the time
                                        // is 0. Otherwise the gradient is difference / time * 60:
                                        // going from 20 to 80 in 120 gives 60/120*60 = 30. A
                                        // nonzero difference over time 0 gives a float infinity.
                                        if ((diff == 0) && (SegmASpurenKS108[j, i].SegmTime == 0))
                                        {
                                            SegmASpurenKS108[j, i].grad = 0f;
                                        }
                                        else
                                        {
                                            SegmASpurenKS108[j, i].grad = diff / SegmASpurenKS108[j, i].SegmTime * 60;
                                        }
                                         
                                        break;
                                    case 1://StepLinear
                                    case 5://StepLinearMod

                                        // Step-linear types take the gradient as input and lock
                                        // the time cell, because the time is computed from the
                                        // gradient further down.
                                        CellRange cellrg7a = c1FG.GetCellRange(i + 2, col + 7, i + 2, col + 7);
                                        cellrg7a.Style = c1FG.Styles[CellStyleEnum.Normal];
                                        cellrg7a.Style.TextAlign = TextAlignEnum.CenterCenter;
                                        cellrg7a.UserData = DO_EDIT;

                                        CellRange cellrg4a = c1FG.GetCellRange(i + 2, col + 4, i + 2, col + 4);
                                        cellrg4a.Style = c1FG.Styles["Grey"];
                                        cellrg4a.UserData = DONT_EDIT;

                                        // A zero gradient becomes 0.001 so the time division below
                                        // never divides by zero.
                                        if (SegmASpurenKS108[j, i].grad == 0)
                                        {
                                            SegmASpurenKS108[j, i].grad = 0.001f;
                                        }
                                        float diffl = SegmASpurenKS108[j, i].SetValue - SegmASpurenKS108[j, i - 1].SetValue;
                                        // A gradient of ±infinity, as stored by the Step case,
                                        // becomes ±1 so the computed time stays finite.
                                        if (SegmASpurenKS108[j, i].grad == float.NegativeInfinity)
                                        {
                                            SegmASpurenKS108[j, i].grad = -1f;
                                        }
                                        else
                                        {
                                            if (SegmASpurenKS108[j, i].grad == float.PositiveInfinity)
                                            {
                                                SegmASpurenKS108[j, i].grad = 1f;
                                            }
                                        }

                                        // Forces the gradient's sign to match the change in value.
                                        // For a change of -10 and an entered gradient of 5, the
                                        // gradient becomes -5 and the time is (int)(-10 / -5 * 60)
                                        // = 120.
                                        if ((diffl >= 0) && (SegmASpurenKS108[j, i].grad < 0))
                                        {
                                            SegmASpurenKS108[j, i].grad = SegmASpurenKS108[j, i].grad * -1;
                                        }
                                        else
                                        {
                                            if ((diffl < 0) && (SegmASpurenKS108[j, i].grad > 0))
                                            {
                                                SegmASpurenKS108[j, i].grad = SegmASpurenKS108[j, i].grad * -1;
                                            }
                                        }

                                        //TimeCalculation for all lines within the track
                                        SegmASpurenKS108[j, i].SegmTime = (int)(diffl / SegmASpurenKS108[j, i].grad * 60);

                                        break;

                                    case 2://Hold
                                    case 6://HoldMod
                                        // Hold keeps the previous segment's value with a zero
                                        // gradient, so only the time stays editable; the value and
                                        // gradient cells are locked.
                                        SegmASpurenKS108[j, i].SetValue = SegmASpurenKS108[j, i - 1].SetValue;
                                        SegmASpurenKS108[j, i].grad = 0;

                                        CellRange cellrg7aa = c1FG.GetCellRange(i + 2, col + 7, i + 2, col + 7);
                                        cellrg7aa.Style = c1FG.Styles["Grey"];
                                        cellrg7aa.UserData = DONT_EDIT;

                                        CellRange cellrg5a = c1FG.GetCellRange(i + 2, col + 5, i + 2, col + 5);
                                        cellrg5a.Style = c1FG.Styles["Grey"];
                                        cellrg5a.UserData = DONT_EDIT;

                                        break;
                                    case 3://Step
                                    case 7://StepMod

                                        // Step segments have no ramp, so the gradient only records
                                        // the direction: +infinity when rising, -infinity when
                                        // falling, 0 when flat. The time cell keeps whatever style
                                        // it already has.
                                        float diff2 = SegmASpurenKS108[j, i].SetValue - SegmASpurenKS108[j, i - 1].SetValue;

                                        if (diff2 > 0)
                                        {
                                            SegmASpurenKS108[j, i].grad = float.PositiveInfinity;
                                        }
                                        else
                                        {
                                            if (diff2 < 0)
                                            {
                                                SegmASpurenKS108[j, i].grad = float.NegativeInfinity;
                                            }
                                            else
                                            {
                                                SegmASpurenKS108[j, i].grad = 0;
                                            }
                                        }

                                        CellRange cellrg7b = c1FG.GetCellRange(i + 2, col + 7, i + 2, col + 7);
                                        cellrg7b.Style = c1FG.Styles["Grey"];
                                        cellrg7b.UserData = DONT_EDIT;
                                        break;

                                    default:
                                        // Any other type ends the track. Its time and gradient are
                                        // forced to 0, both cells are locked and lastsegment hides
                                        // the rows after it.
                                        SegmASpurenKS108[j, i].SegmTime = 0;
                                        SegmASpurenKS108[j, i].grad = 0;

                                        CellRange cellrg4b = c1FG.GetCellRange(i + 2, col + 4, i + 2, col + 4);
                                        cellrg4b.Style = c1FG.Styles["Grey"];
                                        cellrg4b.UserData = DONT_EDIT;
                                        CellRange cellrg7c = c1FG.GetCellRange(i + 2, col + 7, i + 2, col + 7);
                                        cellrg7c.Style = c1FG.Styles["Grey"];
                                        cellrg7c.UserData = DONT_EDIT;

                                        lastsegment = true;//mark as last segment
                                        break;

                                }

                                //Check if gradient data is correct
                                if (float.IsNaN(SegmASpurenKS108[j, i].grad))
                                {
                                    // NaN is stored as 0 so the "0.000" format below writes a
                                    // number.
                                    SegmASpurenKS108[j, i].grad = 0;
                                }

                                //Write Time and 
                                c1FG[i + 2, col + 4] = timeString(SegmASpurenKS108[j, i].SegmTime);

                                if (j == 0)
                                {
                                    // The total grows only for track 0's visible rows, so each
                                    // column 2 value is the start-relative end time of that
                                    // segment.
                                    segTime += SegmASpurenKS108[j, i].SegmTime;
                                    c1FG[i + 2, 2] = timeString(segTime);
                                }

                                c1FG[i + 2, col + 7] = SegmASpurenKS108[j, i].grad.ToString("0.000");
                                
                                // The numeric type is shown as the matching combo-list text of the
                                // type cell's style.
                                SetCellToCombolistItem(i + 2, col + 3, SegmASpurenKS108[j, i].Type);
                            }

                            // Row 0 also gets its set value and bandwidth, which act as the
                            // starting values of the track.
                            c1FG[i + 2, col + 5] = SegmASpurenKS108[j, i].SetValue;

                            // A bandwidth equal to the -32000 marker is shown as an empty cell.
                            if (SegmASpurenKS108[j, i].BandW != -32000)
                            {
                                c1FG[i + 2, col + 6] = SegmASpurenKS108[j, i].BandW;
                            }
                            else
                            {
                                c1FG[i + 2, col + 6] = "";
                            }

                        }
                        else
                        {
                            // Unused rows still show their stored time, but type, value and
                            // bandwidth are blanked. This method never hides a row, it only makes
                            // rows visible.
                            c1FG[i + 2, col + 4] = timeString(SegmASpurenKS108[j, i].SegmTime);

                            c1FG[i + 2, col + 3] = "";


                            c1FG[i + 2, col + 5] = "";
                            c1FG[i + 2, col + 6] = "";
                        }
                    }
                    // Moves to the next analog track's five-column block.
                    col = col + 5;
                }

                for (j = 0; j < m_nDigitaleSpuren; j++)
                {
                    for (i = 0; i < m_AnzSegmente; i++)
                    {
                        if (i > 0)
                        {
                            // Digital DTime and OTime are clamped at 0, so the -32000 marker is
                            // shown as a zero time. Row 0 gets no times at all.
                            if (SegmDSpurenKS108[j, i].DTime < 0)
                            {
                                SegmDSpurenKS108[j, i].DTime = 0;
                            }
                            if (SegmDSpurenKS108[j, i].OTime < 0)
                            {
                                SegmDSpurenKS108[j, i].OTime = 0;
                            }
                            c1FG[i + 2, col + 3] = timeString(SegmDSpurenKS108[j, i].DTime);
                            c1FG[i + 2, col + 4] = timeString(SegmDSpurenKS108[j, i].OTime);
                        }
                        // Any SetValue above 0 shows as a checked box.
                        c1FG.SetCellCheck(i + 2, col + 5, (SegmDSpurenKS108[j, i].SetValue>0) ? CheckEnum.Checked : CheckEnum.Unchecked);
                    }
                    // Each digital track uses three columns: DTime, OTime and the checkbox.
                    col = col + 3;
                }

                // Column widths are fitted after all content is written.
                this.c1FG.AutoSizeCols();

            }
            catch (Exception ex)
            {
                // Any exception stops filling partway, leaving the grid partly updated. It is
                // logged with the NI-PED4 tag and shown to the user.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED4) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

        }

        /// <summary>
        /// Shows a numeric type as combo text. The cell style's UserData is read as an Int32[] that
        /// runs parallel to the '|'-separated ComboList, and the entry whose code equals type is
        /// written. For ComboList "A|B|C" with UserData {0,3,8}, type 3 writes "B". A type with no
        /// match writes the last entry, "C". The method returns without writing when the cell has
        /// no style or an empty combo list.
        /// </summary>
        private void SetCellToCombolistItem(int row, int col, Int16 type)
        {           
            string[] combolist;
            Int16 i;


            CellRange cellrg = c1FG.GetCellRange(row, col, row, col);
            if (cellrg.Style == null)
            {
                return;
            }

            if (cellrg.Style.ComboList.Trim() == "")
            {
                return;
            }

            
            // With no UserData on the style, only code 0 is known and it maps to the first combo
            // entry.
            Int32[] userD = new Int32[1] { 0 };
            if (cellrg.Style.UserData != null)
            {
                userD = (Int32[])cellrg.Style.UserData;
            }

            combolist = cellrg.Style.ComboList.Split('|');

            if (combolist.Length < 1)
            {
                return;

            }

            Int16 typeToFind = System.Convert.ToInt16(type);

            for (i = 0; i < userD.Length; i++)
            {
                if (userD[i] == typeToFind)
                {
                    c1FG[row, col] = combolist[i];
                    return;
                }
            }

            // No matching code found, so the last combo entry is used.
            c1FG[row, col] = combolist[combolist.Length-1];
        }

        /// <summary>
        /// Reverse of SetCellToCombolistItem. The trimmed cell text is matched against each trimmed
        /// combo entry, and the UserData code at the same index is returned. An empty cell, a
        /// missing style, an empty list or text with no match all return 0.
        /// </summary>
        private Int16 GetCombolistItemFrom(int row, int col)
        {
            string[] combolist;
            string searchtext;
            Int16 i;


            CellRange cellrg = c1FG.GetCellRange(row, col, row, col);
            if (cellrg.Style == null)
            {
                return 0;
            }
            if (cellrg.Style.ComboList.Trim() == "")
            {
                return 0;
            }

            Int32[] userD = new Int32[1] { 0 };
            if (cellrg.Style.UserData != null)
            {
                userD = (Int32[])cellrg.Style.UserData;
            }
            
            combolist = cellrg.Style.ComboList.Split('|');

            if (combolist.Length < 1)
            {
                return 0;

            }


            // A null cell value skips the search and falls through to return 0.
            if (c1FG[row, col] != null)
            {
                searchtext = c1FG[row, col].ToString().Trim();

                for (i = 0; i < combolist.Length; i++)
                {
                    if (combolist[i].Trim()==searchtext)
                    {
                        return (Int16)userD[i];
                    }
                }
            }

            return 0;
        }
        #endregion
        
        /// <summary>
        /// Writes one parameter per c1FG3 row, starting at row 1: the index, ItemName, PID and
        /// Value. With no parameters the grid is cut to its first row. The row count is not grown
        /// here, so only as many parameters are shown as existing rows allow.
        /// </summary>
        private void FillAddParameterGrid()
        {
            //Set number of used rows
            if (!(m_NoAddParameter>0)||(AddParameter==null))
            {
                c1FG3.Rows.Count = 1;
                return;
            }


            // Stops at whichever runs out first, the parameters or the existing grid rows;
            // parameter i-1 goes to row i.
            for (int i = 1; (i<= AddParameter.Length)&&(i< c1FG3.Rows.Count);i++)
            {
                c1FG3[i, 0] =i;
                c1FG3[i, 1] = AddParameter[i-1].ItemName;
                c1FG3[i, 2] = AddParameter[i-1].PID;
                c1FG3[i, 3] = AddParameter[i-1].Value;
            }

            c1FG3.AutoSizeCols();
        }

        /// <summary>
        /// Writes the plain layout into c1FG starting at column 1. Each analog track has four
        /// columns (cumulative time, segment time, set value, gradient). Each digital track has a
        /// cumulative time, a segment time and m_noBits checkboxes. Only track 0's gradient is
        /// recomputed, and that result is stored back into SegmASpuren.
        /// </summary>
        private void FillEditorGrid()
        {
            try
            {
                int i;
                int j;
                int col;

                // One running time total per track; unset segments do not add to it.
                long[] analogsegTimes = new long[m_nAnalogeSpuren]; 
                long[] digitalsegTimes = new long[m_nDigitaleSpuren]; 

                col = 1;
                for (j = 0; j < m_nAnalogeSpuren; j++)
                {

                    analogsegTimes[j] = 0;

                    for (i = 0; i < m_AnzSegmente; i++)
                    {

                        // Row 0 and every row whose time is not the -32000 marker get a value; row
                        // 0 shows only its set value.
                        if ( (SegmASpuren[j, i].SegmTime != -32000) || (i == 0) )
                        {
                            if (i > 0)
                            {
                                c1FG[i + 2, col + 1] = timeString(SegmASpuren[j, i].SegmTime);
                                analogsegTimes[j] += SegmASpuren[j, i].SegmTime;
                                if (j == 0)
                                {
                                    c1FG[i + 2, col] = timeString(analogsegTimes[j]);
                                    // Track 0's gradient is recalculated from its current data and
                                    // stored before it is displayed. Other tracks show their
                                    // stored gradient unchanged.
                                    SegmASpuren[j, i].grad = CalcGradientISO1745(j, i);
                                }
                                else
                                {
                                    // Tracks with bTimeScale show track 0's cumulative time
                                    // instead of their own total.
                                    if (ASpuren[j].bTimeScale)
                                    {
                                        c1FG[i + 2, col] = timeString(Track0TimeUpTo(i));
                                    }
                                    else
                                    {
                                        c1FG[i + 2, col] = timeString(analogsegTimes[j]);
                                    }
                                }

                                c1FG[i + 2, col + 3] = SegmASpuren[j, i].grad.ToString("0.000");
                            }


                            c1FG[i + 2, col + 2] = SegmASpuren[j, i].SetValue;
                        }
                        else
                        {
                            c1FG[i + 2, col + 1] = timeString(SegmASpuren[j, i].SegmTime);
                            c1FG[i + 2, col + 2] = "";
                            c1FG[i + 2, col + 3] = "";
                        }
                    }
                    // Moves to the next four-column analog block.
                    col = col + 4;
                }

                for (j = 0; j < m_nDigitaleSpuren; j++)
                {
                    digitalsegTimes[j] = 0;
                    for (i = 0; i < m_AnzSegmente; i++)
                    {
                        if ((SegmDSpuren[j, i].SegmTime != -32000) || (i == 0))
                        {
                            if (i > 0)
                            {
                                c1FG[i + 2, col + 1] = timeString(SegmDSpuren[j, i].SegmTime);
                                digitalsegTimes[j] += SegmDSpuren[j, i].SegmTime;
                                c1FG[i + 2, col] = timeString(digitalsegTimes[j]);

                            }


                            // Bits 1 to m_noBits go into columns col+2 onward, one checkbox each,
                            // split out of SetValue by GetCheckValue.
                            for (byte i2 = 1; i2 <= m_noBits; i2++)
                            {
                                c1FG.SetCellCheck(i + 2, col + 1 + i2, GetCheckValue(SegmDSpuren[j, i].SetValue, i2));
                            }
                        }
                        else
                        {
                            // For an unset digital row on a time-scaled track, track 0's segment
                            // time and cumulative time are shown. Otherwise only this track's
                            // total so far is shown, and all bits are cleared.
                            if (DSpuren[j].bTimeScale)
                            {
                                c1FG[i + 2, col + 1] = timeString(SegmASpuren[0, i].SegmTime);
                                c1FG[i + 2, col] = timeString(Track0TimeUpTo(i));
                            }
                            else
                            {
                                c1FG[i + 2, col] = timeString(digitalsegTimes[j]);                                
                            }
                            
                            
                            for (byte i2 = 1; i2 <= m_noBits; i2++)
                            {
                                c1FG.SetCellCheck(i + 2, col + 1 + i2, CheckEnum.Unchecked);
                            }
                        }
                    }
                    // Each digital block is two time columns plus one column per bit.
                    col = col + m_noBits + 2;
                }

                this.c1FG.AutoSizeCols();

            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED5) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Cumulative time of analog track 0 from row 1 up to the given row, counting set times only.
        /// </summary>
        private long Track0TimeUpTo(int row)
        {
            // Row 0 is skipped and marker times are left out. For times 60, -32000 and 30 in rows
            // 1 to 3, Track0TimeUpTo(3) returns 90.
            long sum = 0;
            for (int k = 1; k <= row; k++)
            {
                if (SegmASpuren[0, k].SegmTime != -32000)
                {
                    sum += SegmASpuren[0, k].SegmTime;
                }
            }
            return sum;
        }


        #region KS108
        /// <summary>
        /// Reads the KS108 layout back from c1FG into the segment structs, using the same column
        /// offsets as FillEditorGridKS108. Afterwards it may shrink or grow m_AnzSegmente to match
        /// where track 0 ends.
        /// </summary>
        private void ReadEditorGridKS108()
        {
            try
            {
                int i;
                int j;
                int col;
                short used_segments;


                // Starts at the current count and is set only by track 0's rows, so the other
                // tracks never change the segment count.
                used_segments = m_AnzSegmente;

                col = 0;
                for (j = 0; j < m_nAnalogeSpuren; j++)
                {                    

                    for (i = 0; i < m_AnzSegmente; i++)
                    {
                        if (j == 0)
                        {
                            SegmASpurenKS108[j, i].Name = System.Convert.ToString(c1FG[i + 2, 1]);
                        }

                        if ((i > 0))
                        {
                            // Tracks flagged to use the master time copy track 0's time for the
                            // row. This is correct only because track 0 is read first in this
                            // loop.
                            if (!UseTimeOfTrack0(j))
                            {
                                SegmASpurenKS108[j, i].SegmTime = StringToTime(c1FG[i + 2, col + 4]);
                            }else
                            {
                                SegmASpurenKS108[j, i].SegmTime = SegmASpurenKS108[0, i].SegmTime;
                            }
                        }
                        else
                        {
                            // Row 0 has no duration and always stores the -32000 marker.
                            SegmASpurenKS108[j, i].SegmTime = -32000;
                        }


                        SegmASpurenKS108[j, i].Type = GetCombolistItemFrom(i + 2, col + 3);

                        
                        
                        // The set value falls back to 0 when the cell gives no value, then is
                        // clamped to this track's limits.
                        SegmASpurenKS108[j, i].SetValue = CheckSetVal(GetInputFieldValue(c1FG[i + 2, col + 5], 0), j);
                        SegmASpurenKS108[j, i].BandW = GetInputFieldValue(c1FG[i + 2, col + 6], -32000);
                        // The gradient falls back to 0.001, and row 0 always stores 0.001, so a
                        // later step-linear time calculation is not divided by zero.
                        SegmASpurenKS108[j, i].grad = (i > 0) ? GetInputFieldValue(c1FG[i + 2, 7 + col], 0.001f) : 0.001f;

                        //check if there are unused segments
                        if (SegmASpurenKS108[j, i].Type == 8)
                        {                            
                            // Type 8 ends the track and the rows after it are not read. On track 0
                            // it also sets the count: an end at row 3 gives used_segments = 4.
                            if (j != 0)
                            {
                                break;
                            }
                            used_segments = (short)(i + 1);
                            break;
                        }
                        else
                        {
                            if (j == 0)
                            {
                                // Without an end row on track 0, the last row read gives i+2, so 5
                                // segments become 6 and one extra segment is added.
                                used_segments = (short)(i + 2);
                            }
                        }
                    }
                    col = col + 5;
                }

                for (j = 0; j < m_nDigitaleSpuren; j++)
                {
                    for (i = 0; i < m_AnzSegmente; i++)
                    {
                        if (i > 0)
                        {
                            SegmDSpurenKS108[j, i].DTime = StringToTime(c1FG[i + 2, col + 3]);
                            SegmDSpurenKS108[j, i].OTime = StringToTime(c1FG[i + 2, col + 4]);
                        }
                        else
                        {
                            SegmDSpurenKS108[j, i].DTime = -32000;
                            SegmDSpurenKS108[j, i].OTime = -32000;
                        }

                        // A checked box stores 1 and anything else stores 0.
                        SegmDSpurenKS108[j, i].SetValue = (byte)((c1FG.GetCellCheck(i + 2, col + 5) == CheckEnum.Checked) ? 1 : 0);
                    }
                    col = col + 3;
                }

                // Resizes the KS108 arrays only when the count really changed, after all rows have
                // been read.
                if (used_segments != m_AnzSegmente)
                {
                    m_AnzSegmente = used_segments;                    
                    ChangeSizeSpurenKS108(m_nAnalogeSpuren, m_nDigitaleSpuren, m_AnzSegmente);
                }

            }
            catch (Exception ex)
            {
                // Any exception leaves the structs partly updated; it is logged with the NI-PED6
                // tag and shown.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED6) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }           
        }

        /// <summary>
        /// Clamps a set value to the limits of analog tracks 0 to 3 from SpurenKS108. Other track
        /// numbers use 0 to 100. With A1Min 20 and A1Max 80, a value of 95 on track 0 becomes 80.
        /// </summary>
        private float CheckSetVal(float value, int spur)
        {
            float min = 0;
            float max = 100;
            float retval = value;

            if (spur == 0)
            {
                min = this.SpurenKS108.A1Min;
                max = this.SpurenKS108.A1Max;
            }
            else if (spur == 1)
            {
                    min = this.SpurenKS108.A2Min;
                    max = this.SpurenKS108.A2Max;
            }
            else if (spur == 2)
            {
                    min = this.SpurenKS108.A3Min;
                    max = this.SpurenKS108.A3Max;
            }
            else if (spur == 3)
            {
                    min = this.SpurenKS108.A4Min;
                    max = this.SpurenKS108.A4Max;
            }

            // Equal limits, for example both 0, turn clamping off and return the value unchanged.
            if (min != max)
            {
                if (value < min)
                {
                    retval = min;
                }
                if (value > max)
                {
                    retval = max;
                }
            }

            return retval;
        }

        /// <summary>
        /// Track 0 is the master and never copies a time. Tracks 1 to 3 follow their UseMasterTime
        /// flag, and any other track returns false.
        /// </summary>
        private bool UseTimeOfTrack0(int spur)
        {
            if (spur==0)
            {
                return false;
            }
            if (spur==1)
            {
                return this.SpurenKS108.A2UseMasterTime;
            }
            if (spur ==2)
            {
                return this.SpurenKS108.A3UseMasterTime;
            }
            if (spur ==3)
            {
                return this.SpurenKS108.A4UseMasterTime;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Copies column 3 of c1FG3 back into AddParameter[i-1].Value for as many rows as both the
        /// grid and the array hold. ItemName and PID are not read back.
        /// </summary>
        private void ReadAddParaGrid()
        {
            try
            {
                if ((AddParameter != null) && (AddParameter.Length > 0))
                {
                    for (int i = 1; (i < c1FG3.Rows.Count) && (i - 1 < AddParameter.Length); i++)
                    {
                        // An empty cell stores the -32000 marker. Text that Convert.ToSingle
                        // cannot parse throws, which stops the loop, but parameters already read
                        // keep their new values.
                        AddParameter[i - 1].Value = ((c1FG3[i, 3] == null) ? -32000.0f : System.Convert.ToSingle(c1FG3[i, 3]));
                    }
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED71) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        
        }

        /// <summary>
        /// Reads the plain layout back into SegmASpuren and SegmDSpuren. changedRow and changedCol
        /// name the cell just edited: when that cell is a gradient cell, the segment's time is
        /// derived from the gradient rather than taken from the time column.
        /// </summary>
        private void ReadEditorGrid(int changedRow, int changedCol)
        {
            try
            {
                int i;
                int j;
                int col;

                col = 1;                
                for (j = 0; j < m_nAnalogeSpuren; j++)
                {                    
                    for (i = 0; i < m_AnzSegmente; i++)
                    {
                        if (i > 0)
                        {
                            // Time and gradient are read only for rows after 0; row 0 is reset to
                            // the marker time and a zero gradient.
                            SegmASpuren[j, i].SegmTime = StringToTime(c1FG[i + 2, col + 1]);
                            SegmASpuren[j, i].grad = GetInputFieldValue(c1FG[i + 2, col + 3], 0.0f);
								
                        }
                        else
                        {
                            SegmASpuren[j, i].SegmTime = -32000;
                            SegmASpuren[j, i].grad = 0.0f;
                        }

                        SegmASpuren[j, i].SetValue = GetInputFieldValue(c1FG[i + 2, col + 2], 0.0f);

                        // Only the edited gradient cell of this track's block, on a row after 0,
                        // triggers the recalculation.
                        if ((changedRow == i + 2) && (changedCol == col + 3) && (i > 0))
                        {
                            // A gradient of 0 means no change, so the value is taken from the
                            // previous segment.
                            if (SegmASpuren[j, i].grad == 0)
                            {
                                SegmASpuren[j, i].SetValue = SegmASpuren[j, i - 1].SetValue;
                            }

                            // The time is computed first, while grad still holds the entered
                            // value, and the gradient is recomputed from that result afterwards.
                            SegmASpuren[j, i].SegmTime = CalcTimeFromGradientISO1745(j, i);
                            SegmASpuren[j, i].grad = CalcGradientISO1745(j, i);
                        }

                        // Time-scaled tracks copy track 0's time. Track 0 is read first, so its
                        // value for this row is already current.
                        if ((j != 0) && ASpuren[j].bTimeScale)
                        {
                            SegmASpuren[j, i].SegmTime = SegmASpuren[0, i].SegmTime;
                        }

                        SegmASpuren[j, i].SetValue = GetInputFieldValue(c1FG[i + 2, col + 2], 0.0f);
                    }
                    col = col + 4;
                }

                int tempval = 0;

                for (j = 0; j < m_nDigitaleSpuren; j++)
                {
                    for (i = 0; i < m_AnzSegmente; i++)
                    {
                        if (i > 0)
                        {
                            SegmDSpuren[j, i].SegmTime = StringToTime(c1FG[i + 2, col + 1]);
                        }
                        else
                        {
                            SegmDSpuren[j, i].SegmTime = -32000;
                        }

                        // Time-scaled digital tracks take analog track 0's time, which was read in
                        // the loop above.
                        if (DSpuren[j].bTimeScale)
                        {
                            SegmDSpuren[j, i].SegmTime = SegmASpuren[0, i].SegmTime;
                        }

                        // SetValue is rebuilt from the checkboxes for each row, so the sum must
                        // start again at 0.
                        tempval = 0;
                        for (byte i2 = 1; i2 <= m_noBits; i2++)
                        {
                            // Each checkbox adds ConvertBitToValue's value for its bit number; the
                            // total is stored as the segment's SetValue.
                            tempval = tempval + ConvertBitToValue(c1FG.GetCellCheck(i + 2, 1 + col + i2), i2);
                        }
                        SegmDSpuren[j, i].SetValue = tempval;
                    }
                    col = col + m_noBits + 2;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED7) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

        }

        /// <summary>
        /// Resets every KS108 segment of every track to an empty state: marker times and bandwidth,
        /// value 0, type 0 (Linear in the fill switch) and a default name. The arrays and the
        /// segment count are not resized.
        /// </summary>
        private void ClearKS108Program()
        {
            try
            {
                for (int i = 0; i < m_nAnalogeSpuren; i++)
                {
                    for (int i2 = 0; i2 < m_AnzSegmente; i2++)
                    {
                        SegmASpurenKS108[i, i2].SegmTime = -32000;
                        SegmASpurenKS108[i, i2].SetValue = 0;
                        SegmASpurenKS108[i, i2].BandW = -32000;
                        SegmASpurenKS108[i, i2].Type = 0;
                        // The name is built from the segment index, so segment 2 is named
                        // "Segment2" on every track.
                        SegmASpurenKS108[i, i2].Name = "Segment" + i2.ToString("0");
                    }
                }

                for (int i = 0; i < m_nDigitaleSpuren; i++)
                {
                    for (int i2 = 0; i2 < m_AnzSegmente; i2++)
                    {
                        SegmDSpurenKS108[i, i2].DTime = -32000;
                        SegmDSpurenKS108[i, i2].OTime = -32000;
                        SegmDSpurenKS108[i, i2].SetValue = 0;
                    }
                }


            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED8) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Resets each plain-layout segment to the marker time and a zero value. Gradients and
        /// array sizes are left unchanged.
        /// </summary>
        private void ClearProgram()
        {
            try
            {
                for (int i = 0; i < m_nAnalogeSpuren; i++)
                {
                    for (int i2 = 0; i2 < m_AnzSegmente; i2++)
                    {
                        SegmASpuren[i, i2].SegmTime = -32000;
                        SegmASpuren[i, i2].SetValue = 0.0f;
                    }
                }

                for (int i = 0; i < m_nDigitaleSpuren; i++)
                {
                    for (int i2 = 0; i2 < m_AnzSegmente; i2++)
                    {
                        SegmDSpuren[i, i2].SegmTime = -32000;
                        SegmDSpuren[i, i2].SetValue = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED9) Exception: " + ex.Message);
                this.ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        
    }
        //end of class ProgramEditor
    #endregion
}
//end of namespace
