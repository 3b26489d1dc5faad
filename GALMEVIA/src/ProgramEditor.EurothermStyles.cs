/*
 * Sets up how the Eurotherm program editor's grids look and are laid out: named cell styles on the
 * segment grid c1FG and the parameter grid c1FG2, and the row layout of c1FG2 for the 3504 and
 * 2404 models. MakeCellStylesEurotherm creates the styles, guarded by m_bStylesDone. The two
 * parameter-grid methods then fetch styles by name, such as Grey from c1FG and RampUnits from
 * c1FG2, which the style method adds. Each combo style pairs a pipe-separated list of localized
 * texts from m_Res with an Int32 array in UserData that has one entry per list item, counting up
 * from 0.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.Win.C1FlexGrid;
using TordeVel;

namespace GALMEVIA {
    internal partial class ProgramEditor : System.Windows.Forms.Form {
        /// <summary>
        /// Adds every named style. noDecs sets the decimals shown in ValueInput cells. The whole
        /// body sits inside the m_bStylesDone check, and the flag is set afterwards, so only the
        /// first call adds styles. Later calls change nothing, including the ValueInput format
        /// chosen from the first call's noDecs.
        /// </summary>
        private void MakeCellStylesEurotherm(int noDecs) {
            if( !m_bStylesDone ) {
                CellStyle cs = c1FG.Styles.Add("CenterAlign");
                cs.TextAlign = TextAlignEnum.CenterCenter;

                cs = c1FG.Styles.Add("WordWrap");
                cs.WordWrap = true;

                cs = c1FG.Styles.Add("FG_Blue");
                cs.ForeColor = Color.Blue;
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs = c1FG.Styles.Add("Grey");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.BackColor = Color.LightGray;
                // WhiteNoEdit and White get identical settings here; nothing in this method tells
                // them apart.
                cs = c1FG.Styles.Add("WhiteNoEdit");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.BackColor = Color.White;
                cs = c1FG.Styles.Add("White");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.BackColor = Color.White;
                		
                cs = c1FG.Styles.Add("TIMECELLS");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                // The edit mask takes three digits, then two, then two, separated by colons, for
                // example 012:30:00.
                cs.EditMask = "000:00:00";
                cs.Format = "000:mm:ss";

                cs = c1FG.Styles.Add("InputSegment");
                cs.TextAlign = TextAlignEnum.LeftCenter;
                // The mask has 19 positions, so at most 19 characters can be typed into a segment
                // name cell.
                cs.EditMask = "aaaaaaaaaaaaaaaaaaa";

                cs = c1FG.Styles.Add("Value1Input");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.DataType = typeof(short);		// cell contains an integer
                // With the short type and format D, a value of 25 is shown as plain 25, with no
                // decimals or grouping.
                cs.Format = "D";

                cs = c1FG.Styles.Add("ValueInput");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.DataType = typeof(float);		    // cell contains a float
                // noDecs of 2 gives format F2, so 12.5 shows as 12.50. Zero or negative takes the
                // F0 branch instead.
                if( noDecs <= 0 ) {
                    cs.Format = "F0";
                } else {
                    cs.Format = "F" + noDecs.ToString();
                }

                // ******************************************************************
                // normal Cell Style
                CellStyle csr = c1FG.Styles.Normal;
                // Normal is the grid's base style, so any named style that does not set border,
                // alignment or wrapping itself inherits these values.
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;

                // Segment Type (cThermMode)
                csr = c1FG.Styles.Add("SegmentType");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                // Seven entries map by position to the codes in UDA: the first item (end) is 0,
                // the third (time) is 2, and the last (go back) is 6.
                csr.ComboList = m_Res.GetString("PE_ET_TYPEND")  +" |" +
                                m_Res.GetString("PE_ET_TYPRATE") +" |" +
                                m_Res.GetString("PE_ET_TYPTIME") +" |" +
                                m_Res.GetString("PE_ET_TYPHOLD") +" |" +
                                m_Res.GetString("PE_ET_TYPHANDOUT") +" |" +
                                m_Res.GetString("PE_ET_TYPWAIT") +" |" +
                                m_Res.GetString("PE_ET_TYPGOBACK");
                Int32[] UDA = {0, 1, 2, 3, 4, 5, 6};
                csr.UserData = UDA;
                csr.TextAlign = TextAlignEnum.LeftCenter;

                // Segment Type (cThermMode) 240x
                csr = c1FG.Styles.Normal;
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;
                // The 240x variant keeps only the first five entries of SegmentType, with the same
                // codes 0 to 4, so wait and go back cannot be picked.
                csr = c1FG.Styles.Add("SegmentType240x");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                csr.ComboList = m_Res.GetString("PE_ET_TYPEND") +" |" +
                                m_Res.GetString("PE_ET_TYPRATE")+" |" +
                                m_Res.GetString("PE_ET_TYPTIME")+" |" +
                                m_Res.GetString("PE_ET_TYPHOLD")+" |" +
                                m_Res.GetString("PE_ET_TYPHANDOUT");
                Int32[] UDA2 = {0, 1, 2, 3, 4};
                csr.UserData = UDA2;
                csr.TextAlign = TextAlignEnum.LeftCenter;

                //Hold back - Segment Type (cThermMode)
                csr = c1FG.Styles.Normal;
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;
                // Off, low, high and diff map to 0 to 3. A style with the same name and list is
                // added to c1FG2 further down, so each grid holds its own copy.
                csr = c1FG.Styles.Add("Holdback");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                csr.ComboList = m_Res.GetString("PE_ET_HBOFF")+" |" +
                    m_Res.GetString("PE_ET_HBLOW") +" |" +
                    m_Res.GetString("PE_ET_HBHIGH")+" |" +
                    m_Res.GetString("PE_ET_HBDIFF");
                Int32[] UDA3 = {0, 1, 2, 3};
                csr.UserData = UDA3;
                csr.TextAlign = TextAlignEnum.LeftCenter;

                //End Type (cThermEndType)
                csr = c1FG.Styles.Normal;
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;
                csr = c1FG.Styles.Add("EndType");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                // The texts show their code in brackets: reset is 0, hold time 1, safe op 2. The
                // list position and the UserData entry give the same number.
                csr.ComboList =
                    m_Res.GetString("PE_ET_RESET")     +" (0) |" +
                    m_Res.GetString("PE_ET_Holdtime")  +" (1) |" +
                    m_Res.GetString("PE_ET_SAFEOP")   +" (2)";
                Int32[] UDA4 = {0, 1, 2};
                csr.UserData = UDA4;
                csr.TextAlign = TextAlignEnum.LeftCenter;

                //End Type (cThermEndType)
                csr = c1FG.Styles.Normal;
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;
                csr = c1FG.Styles.Add("EndType240x");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                // Unlike EndType, hold time comes first here, so hold time is 0 and reset is 1.
                // UDA5 is still {0, 1, 2}, so the code follows list position, not the text.
                csr.ComboList =
                    m_Res.GetString("PE_ET_Holdtime")     +" (0) |" +
                    m_Res.GetString("PE_ET_RESET") +" (1) |" +
                    m_Res.GetString("PE_ET_SAFEOP")   +" (2)";
                Int32[] UDA5 = {0, 1, 2};
                csr.UserData = UDA5;
                csr.TextAlign = TextAlignEnum.LeftCenter;

                // Ramp and Dwell Units
                csr = c1FG2.Styles.Normal;
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;
                // Seconds, minutes and hours map to 0, 1 and 2. The parameter-grid methods apply
                // this style to the ramp and dwell unit value cells of c1FG2.
                csr = c1FG2.Styles.Add("RampUnits");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                csr.ComboList = m_Res.GetString("PE_ET_SEC") +" |" +
                                m_Res.GetString("PE_ET_MIN")+" |" +
                                m_Res.GetString("PE_ET_HOUR");
                Int32[] UDA6 = {0, 1, 2};
                csr.UserData = UDA6;
                csr.TextAlign = TextAlignEnum.LeftCenter;

                // Holdback type
                csr = c1FG2.Styles.Normal;
                csr.Border.Direction = BorderDirEnum.None;
                csr.TextAlign = TextAlignEnum.LeftCenter;
                csr.WordWrap = false;
                csr = c1FG2.Styles.Add("Holdback");
                csr.BackColor = System.Drawing.SystemColors.Info;
                csr.ForeColor = System.Drawing.SystemColors.InfoText;
                csr.ComboList = m_Res.GetString("PE_ET_HBOFF") +" |" +
                    m_Res.GetString("PE_ET_HBLOW") +" |" +
                    m_Res.GetString("PE_ET_HBHIGH")+" |" +
                    m_Res.GetString("PE_ET_HBDIFF");
                Int32[] UDA7 = {0, 1, 2, 3};
                csr.UserData = UDA7;
                csr.TextAlign = TextAlignEnum.LeftCenter;
            }
            // The flag is set after the block whether or not the block ran this time.
            m_bStylesDone = true;
        }

        /// <summary>
        /// Lays out the 3504 parameter grid. Column 0 holds the parameter name, column 1 its
        /// description, and column 2 is left for the value.
        /// </summary>
        private void MakeProgramParameterGrid3504() {
            c1FG2.Rows.Count = 7;			// 07.06.2005 changed, former 5 (immer 2 Spuren)
            c1FG2.Cols.Count = 3;

            c1FG2[ 0,0  ] = m_Res.GetString("PE_ET_PROGNAME");
            c1FG2[ 0,1  ] = m_Res.GetString("PE_ET_PROGNAME_DESCR");
            c1FG2[ 1,0  ] = m_Res.GetString("PE_ET_HB");
            c1FG2[ 1,1  ] = m_Res.GetString("PE_ET_HB_DESCR");
            c1FG2[ 2,0  ] = m_Res.GetString("PE_ET_CH1HB");
            c1FG2[ 2,1  ] = m_Res.GetString("PE_ET_CH1HB_DESCR");
            c1FG2[ 3,0  ] = m_Res.GetString("PE_ET_CH2HB");
            c1FG2[ 3,1  ] = m_Res.GetString("PE_ET_CH2HB_DESCR");
            c1FG2[ 4,0  ] = m_Res.GetString("PE_ET_RAMP_UNITS");
            c1FG2[ 4,1  ] = m_Res.GetString("PE_ET_RAMP_UNITS_DESCR");
            c1FG2[ 5,0  ] = m_Res.GetString("PE_ET_DWELL_UNITS");
            c1FG2[ 5,1  ] = m_Res.GetString("PE_ET_DWELL_UNITS_DESCR");
            c1FG2[ 6,0  ] = m_Res.GetString("PE_ET_CYCLES");
            c1FG2[ 6,1  ] = m_Res.GetString("PE_ET_CYCLES_DESCR");

            // The holdback rows follow m_nAnalogeSpuren. With 1, row 1 is shown and rows 2 and 3
            // are hidden. With 2, the per-channel rows 2 and 3 are shown and row 1 is hidden. Any
            // other count hides all three.
            c1FG2.Rows[1].Visible =
                m_nAnalogeSpuren == 1;	// HoldBack (single channel)
            c1FG2.Rows[2].Visible =
                m_nAnalogeSpuren == 2;	// HoldBack Channel 1 (untere Grenze)
            c1FG2.Rows[3].Visible =
                m_nAnalogeSpuren == 2;	// HoldBack Channel 2 (obere Grenze)

            // graue Starterspalte
            CellRange rngTemp = c1FG2.GetCellRange (0, 0, c1FG2.Rows.Count -1, 1);
            // Grey is looked up in c1FG's collection, not c1FG2's. The range runs from row 0 to
            // Rows.Count - 1, here 6, across columns 0 and 1, so every name and description cell
            // turns grey.
            rngTemp.Style = c1FG.Styles["Grey"];
            rngTemp.UserData = DONT_EDIT;			// Bereich als nicht editierbar markieren

            // This edits c1FG's Normal style, not c1FG2's, before RampUnits is added to c1FG2 with
            // the same list and codes as in MakeCellStylesEurotherm.
            CellStyle csr = c1FG.Styles.Normal;
            csr.Border.Direction = BorderDirEnum.None;
            csr.TextAlign = TextAlignEnum.LeftCenter;
            csr.WordWrap = false;
            csr = c1FG2.Styles.Add("RampUnits");
            csr.BackColor = System.Drawing.SystemColors.Info;
            csr.ForeColor = System.Drawing.SystemColors.InfoText;
            csr.ComboList = m_Res.GetString("PE_ET_SEC") +" |" +
                            m_Res.GetString("PE_ET_MIN")+" |" +
                            m_Res.GetString("PE_ET_HOUR");
            Int32[] UDA = {0, 1, 2};
            csr.UserData = UDA;
            csr.TextAlign = TextAlignEnum.LeftCenter;

            // Rows 4 and 5 are the ramp-units and dwell-units rows, so both value cells get the
            // seconds/minutes/hours combo.
            rngTemp = c1FG2.GetCellRange(4, 2, 5, 2);
            rngTemp.Style = c1FG2.Styles["RampUnits"];
        }

        /// <summary>
        /// Lays out the 2404 parameter grid with the same 7 by 3 shape. Labels fill only rows 0 to
        /// 5: holdback at 1, channel 1 holdback at 2, ramp and dwell units at 3 and 4, and cycles
        /// at 5. No row visibility is set from m_nAnalogeSpuren here.
        /// </summary>
        private void MakeProgramParameterGrid2404() {
            c1FG2.Rows.Count = 7;			// 07.06.2005 changed, former 5 (immer 2 Spuren)
            c1FG2.Cols.Count = 3;

            c1FG2[ 0,0  ] = m_Res.GetString("PE_ET_PROGNAME");
            c1FG2[ 0,1  ] = m_Res.GetString("PE_ET_PROGNAME_DESCR");
            c1FG2[ 1,0  ] = m_Res.GetString("PE_ET_HB1");
            c1FG2[ 1,1  ] = m_Res.GetString("PE_ET_HB_DESCR1");
            c1FG2[ 2,0  ] = m_Res.GetString("PE_ET_CH1HB1");
            c1FG2[ 2,1  ] = m_Res.GetString("PE_ET_CH1HB_DESCR1");
            c1FG2[ 3,0  ] = m_Res.GetString("PE_ET_RAMP_UNITS");
            c1FG2[ 3,1  ] = m_Res.GetString("PE_ET_RAMP_UNITS_DESCR");
            c1FG2[ 4,0  ] = m_Res.GetString("PE_ET_DWELL_UNITS");
            c1FG2[ 4,1  ] = m_Res.GetString("PE_ET_DWELL_UNITS_DESCR");
            c1FG2[ 5,0  ] = m_Res.GetString("PE_ET_CYCLES");
            c1FG2[ 5,1  ] = m_Res.GetString("PE_ET_CYCLES_DESCR");
            // graue Starterspalte
            CellRange rngTemp = c1FG2.GetCellRange(0, 0, c1FG2.Rows.Count -1, 1);
            // As in the 3504 layout, columns 0 and 1 of all seven rows take c1FG's Grey style and
            // the DONT_EDIT marker, leaving column 2 as the value column.
            rngTemp.Style = c1FG.Styles["Grey"];
            rngTemp.UserData = DONT_EDIT;			// Bereich als nicht editierbar markieren

            // The ramp and dwell unit rows sit one row higher than in the 3504 layout, at 3 and 4.
            rngTemp = c1FG2.GetCellRange(3, 2, 4, 2);
            rngTemp.Style = c1FG2.Styles["RampUnits"];
            // Holdback einzeln
            rngTemp = c1FG2.GetCellRange(1, 2, 1, 2);
            // Only the value cell of row 1 gets a holdback combo here. The style is fetched from
            // c1FG under the name HoldBack.
            rngTemp.Style = c1FG.Styles["HoldBack"];
        }
    }
}
