/*
 * Builds the segment editor grid for the Metrotec layout and brings the per-track segment times
 * into line with it. MakeEditorGridMetrotec rebuilds c1FG from scratch. It puts one row per
 * segment under three header rows, then a block of three columns (time, set value, gradient) for
 * each analog track, followed by a block of seven columns (time plus six checkboxes) for each
 * digital track. Cells that must not be edited are marked through their UserData.
 * ChangeTimeValuesForMetrotec works on the SegmASpuren and SegmDSpuren arrays instead of the grid:
 * every track except analog track 0 takes its segment times from that track, which matches the
 * grid, where only analog track 0 keeps editable segment times. Both methods read
 * m_nAnalogeSpuren, m_nDigitaleSpuren and m_AnzSegmente, so these must be set before either one
 * runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

using System.Globalization;
using System.IO.Ports;

using System.Drawing.Printing;

using Opc;
using Opc.Da;
using TordeVel;


namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        private const string SoftwareType = "PELRAVEL-NICE";

        /// <summary>
        /// These flags are stored in a cell range's UserData. MakeEditorGridMetrotec tags fixed
        /// cells with DONT_EDIT so they can be told apart from cells the user may edit.
        /// </summary>
        private const short DO_EDIT = 1;
        private const short DONT_EDIT = 2;

        /// <summary>
        /// Column indices for one grid layout. The groups below reuse the same small numbers (3, 4,
        /// 5 and so on) for other layouts, so each constant only means something within its own
        /// group.
        /// </summary>
        private const short TIME_COL = 3;   // Grid-Spalte Zeit          (Default eA, eV, eG ALPHA)
        private const short A1_COL = 4;     //              1.Wert (SetVal1)
        private const short AX_COL = 5;     //                     2.Wert (SetVal2)
        private const short GRAD_COL = 6;   //              Gradient/Rampenzeit
        private const short DIG_COL = 7;    // Digitaler Pin - Col    (Checkboxes DigOut)
        private const short TYPE_COL = 8;   // VacVal für Pfeile im FG (Default eA, eV, eG ALPHA)

        /// <summary>
        /// In the 108 group the type column (3) comes before the time column (4), the reverse of
        /// the order in the group above.
        /// </summary>
        private const int TIME108_COL = 4;  // dto. für 108                                (Default WID eA)
        private const int TYPE108_COL = 3;  // VacVal für Pfeile im FG                     (Default eA ALPHA)
        private const int SETVAL108_COL = 5;// dto.                                        (Default WID eA)
        private const int BW108_COL = 6;    // dto., da nur eine Spalt, auf Vac.Val2 mappen (Default eA ALPHA)
        private const int GRAD108_COL = 7;  // dto.                                        (Default WID eA)

        /// <summary>
        /// DTIME108_COL shares index 3 with TYPE108_COL, and OTIME108_COL shares index 4 with
        /// TIME108_COL, so digital and other segments put their time where the 108 analog layout
        /// has type and time.
        /// </summary>
        private const int DTIME108_COL = 3; // dto. für Digital-Segmente                   (Default WID eA)
        private const int OTIME108_COL = 4; // dto. für Other-Segmente                     (Default WID eA)
        private const int D_SETVAL108_COL = 5;// dto. für Digital-Segmente                  (Default WID eA)

        /// <summary>
        /// One column per segment parameter, numbered consecutively from 2 (segment type) to 13
        /// (user value).
        /// </summary>
        private const int SEGTYPE_COL = 2;  // Segment Type
        private const int DURATION_COL = 3; // duration time
        private const int SETVAL1_COL = 4;  // set value 1
        private const int HOLDBACK1_COL = 5;// hold back band 1
        private const int RATE1_COL = 6;    // rate 1
        private const int SETVAL2_COL = 7;  // set value 2
        private const int HOLDBACK2_COL = 8;// hold back band 2
        private const int RATE2_COL = 9;    // rate 2
        private const int GBSEGM_COL = 10;  // go back segment
        private const int GBCYCLES_COL = 11;// go back cycles
        private const int ENDTYPE_COL = 12; // end type
        private const int USERVAL_COL = 13; // user value (max+-)

        /// <summary>
        /// For 2406/2408 the end type sits at index 7, which in the consecutive run above is
        /// SETVAL2_COL.
        /// </summary>
        private const int ENDTYPE240x_COL = 7;// end type beim 2406/2408

        private const int EVENT_COL = 1;    // Event Link bei 2408

        #region Controls
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private ToolStrip toolStrip1;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private SplitContainer splitContainer1;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel toolStripLabel2;
        private ToolStripLabel toolStripLabel3;
        private HelpProvider helpProvider1;
        private ToolStripMenuItem FileMI;
        private ToolStripMenuItem NewReceipeMI;
        private ToolStripMenuItem DeleteProgMI;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem SaveMI;
        private ToolStripMenuItem SaveAsMI;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem DataExportMI;
        private ToolStripMenuItem ExportTxtReceipeMI;
        private ToolStripMenuItem ExportToSQL2005MI;
        private ToolStripMenuItem ExportToXmlMI;
        private ToolStripMenuItem ExportToCsvMI;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem PrintPageSetupMI;
        private ToolStripMenuItem PrintMI;
        private ToolStripMenuItem PrintPreviewMI;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripMenuItem PdfExportMI;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem ExitMI;
        private ToolStripMenuItem ExtrasMI;
        private ToolStripMenuItem AnpassenMI;
        private ToolStripMenuItem OptionsMI;
        private ToolStripMenuItem HelpMI;
        private ToolStripMenuItem HlpContentMI;
        private ToolStripMenuItem HlpIndexMI;
        private ToolStripMenuItem HlpSearchMI;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem LicenseMI;
        private ToolStripMenuItem AboutMI;
        private ToolStripButton neuToolStripButton;
        private ToolStripButton trashToolStripButton;
        private ToolStripButton speichernToolStripButton;
        private ToolStripButton druckenToolStripButton;
        private ToolStripButton pdfToolStripButton;
        private ToolStripButton ausschneidenToolStripButton;
        private ToolStripButton kopierenToolStripButton;
        private ToolStripButton einfügenToolStripButton;
        private ToolStripButton AboutTLB;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private PageSetupDialog pageSetupDialog1;
        private PrintPreviewDialog printPreviewDialog1;
        private PrintDialog printDialog1;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton downloadtoolStripButton;
        private ToolStripButton uploadtoolStripButton;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel InfoPN;
        private ToolStripStatusLabel StatePN;
        private ToolStripStatusLabel ComOkPN;
        private ToolStripStatusLabel ComErrorPN;
        private ToolStripStatusLabel MessagePN;
        private ToolStripStatusLabel TimePN;
        private System.Windows.Forms.Timer statusTimer;
        private ToolStripButton toolStripButtonNewRezept;
        private ToolStripStatusLabel ComWaitPN;
        private ToolStripMenuItem EditMI;
        private ToolStripMenuItem DownloadMI;
        private ToolStripMenuItem UploadMI;
        private ToolStripMenuItem DataImportMI;
        private ToolStripMenuItem ImportTxtReceipeMI;
        private ToolStripMenuItem SelectProjectMI;
        private ToolStripButton toolStripButtonDev;
        private ToolStripButton toolStripButtonSim;
        private ToolStripMenuItem devCommMI;
        private ToolStripMenuItem propsMI;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem ShowPropMI;
        private ToolStripMenuItem DontShowPropMI;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem Unzoom1MI;
        private ToolStripMenuItem UnzoomAllMI;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem ResetLineMI;
        private ToolStripMenuItem RenameReceipeMI;
        private SplitContainer splitContainer2;
        private C1.Win.C1Chart.C1Chart c1Chart1;
        private C1.Win.C1Chart.C1Chart c1Chart2;
        private ToolStripSeparator toolStripSeparator13;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem insertSegmMI;
        private ToolStripMenuItem copySegmMI;
        private ToolStripMenuItem deleteSegmMI;
        private ToolStripMenuItem insertCopyOfSegmMI;
        private ToolStripMenuItem yAxisMI;
        private ToolStripMenuItem PercentAxisMI;
        private ToolStripMenuItem Track1AxisMI;
        private ToolStripMenuItem Track2AxisMI;
        private ToolStripMenuItem Track3AxisMI;
        private ToolStripMenuItem Track4AxisMI;
        private ToolStripMenuItem SelectLanguageMI;
        private ToolStripMenuItem GermanMI;
        private ToolStripMenuItem EnglishMI;
        internal ToolStripComboBox ProgrammerComboBox;
        internal ToolStripComboBox PNrComboBox;
        internal ToolStripComboBox ProgramComboBox;
        internal ToolStripMenuItem simCommMI;
        private ToolStripMenuItem kS108DateimanagerToolStripMenuItem;
        private ToolStripButton FilemanagertoolStripButton;
        private ToolStripSeparator toolStripSeparator14;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ToolStripButton viewerToolStripButton;
        private ToolStripSeparator toolStripSeparator16;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG2;
        private ToolStripButton toolStripButtonAutoSize;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripMenuItem MessageListMI;
        private ToolStripMenuItem WarningsMI;
        private ToolStripMenuItem ErrorsMI;
        private ToolStripMenuItem InfoMI;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripMenuItem AllMsgMI;
        private TabPage tabPage3;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG3;
        private ToolStripMenuItem EnableConfigMI;
        #endregion

        #region Common Fields
        private bool m_bLanguageChange;

        private PELRAVELResources m_Res;
        private MSICONFIGSTRUCT m_ConfigData;          // Official configuration data connected with the project name

        private Opc.Da.Server m_Server;                // Der OPC-Client ist identisch mit dem Projekt-Name aus LocalInfo.mdb

        /// <summary>
        /// These counts set the grid size: rows = m_AnzSegmente + 2 and columns = 2 + 3 *
        /// m_nAnalogeSpuren + 7 * m_nDigitaleSpuren. With the defaults 8, 8 and 60 that gives 62
        /// rows and 82 columns. ChangeTimeValuesForMetrotec loops over the same counts.
        /// </summary>
        internal short m_nAnalogeSpuren = 8;
        internal short m_nDigitaleSpuren = 8;
        internal short m_AnzSegmente = 60;
        internal short m_AnzProgs;
        internal string m_ProgramFile;
        internal string m_ProgramPath;
        internal short m_ProgID;
        internal short m_Gradient;
        internal short m_NoAddParameter = 16;        // 2408 - weg lassen Intensität und Schaltkontakte

        internal byte m_DevAddr;                // BSID im OPC Client/Server - Dialog
        private PROGRAMMERTYPE m_ProgType;
        #endregion

        #region Private Fields
        private bool bInitDone;
        private bool bCellsChanged;
        private bool bRampUnitsChanged; // Flag for changing of the ramp-time-unit (% or segm.time)
        private bool m_bStylesDone;     // Hide ramp intensity columns

        internal string m_SimulationPath;
        private NumberFormatInfo nfi;

        private bool m_bAutosizeIsActive;
        #endregion

        #region Methoden Metrotec
        // Creates a standard layout for editor grid
        // setval    in digits
        // rampgrad  in percent
        private void MakeEditorGridMetrotec()
        {
            // If any step throws, the exception is logged and shown, and the method returns. The
            // grid then stays as far as it had been built.
            try
            {
                // Starts from a cleared grid before the row and column counts are set, so a
                // repeated call does not add to an old layout.
                c1FG.Clear();

                // Row 0 holds the track names, row 1 the column captions, and row 2 the Start row.
                // Rows from 3 on are segment rows and are numbered from 1 in column 0.
                c1FG.Rows.Count = m_AnzSegmente + 2;    //Anzahl der Segmente + 2 Zeilen für Spaltenname und Einheit
                // Column 0 holds the segment number and column 1 the total. For example, with 8
                // analog and 8 digital tracks: 2 + 24 + 56 = 82 columns.
                c1FG.Cols.Count = 2 + m_nAnalogeSpuren * 3 + m_nDigitaleSpuren * 7; //Anzahl der d+a Spuren * Anzahl der Spaltenparameter + Segmentspalte + Summenspalte

                ((C1.Win.C1FlexGrid.RowCol)c1FG.Rows[0]).AllowMerging = true;

                c1FG.AutoResize = true;

                //Create cell styles
                C1.Win.C1FlexGrid.CellStyle style = c1FG.Styles.Add("CenterAlign");
                style.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;

                style = c1FG.Styles.Add("WordWrap");
                style.WordWrap = true;

                style = c1FG.Styles.Add("FG_Blue");
                style.ForeColor = Color.Blue;
                style.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;

                style = c1FG.Styles.Add("Grey");
                style.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
                style.BackColor = Color.LightGray;
         
                style = c1FG.Styles.Add("TIMECELLS");
                style.EditMask = "000:00:00";
                style.Format = "000:mm:ss";
                
                //
                //FEST  COLUMNS ( Segment; Zeit)
                //
                //colourise
                ((C1.Win.C1FlexGrid.RowCol)c1FG.Rows[1]).Style = c1FG.Styles["FG_Blue"];
                ((C1.Win.C1FlexGrid.RowCol)c1FG.Rows[0]).Style = c1FG.Styles["CenterAlign"];
                // Row 0 is made twice as tall as its current display height, giving the track
                // titles more room.
                c1FG.Rows[0].Height = 2 * c1FG.Rows[0].HeightDisplay;
                ((C1.Win.C1FlexGrid.RowCol)c1FG.Rows[2]).Style = c1FG.Styles["CenterAlign"];
                ((C1.Win.C1FlexGrid.RowCol)c1FG.Cols[1]).Style = c1FG.Styles["FG_Blue"];


                //Time Cells how they behave (Edit and Paste);
                MaskedTextBox maskedTextBox = new MaskedTextBox();
                // This single MaskedTextBox instance becomes the editor of every time column set
                // below, so changing its mask changes editing in all of them. The mask takes three
                // digits, then two, then two, separated by colons.
                maskedTextBox.Mask = "000:00:00";

                //Fix columns (Segment #)
                for (int i = 3; i < c1FG.Rows.Count; i++) { c1FG[i, 0] = (i - 2).ToString(); }

                //Headline
                c1FG[1, 0] = m_Res.GetString("PE_SEGM");
                // Column 1 is the total column. Its Start-row cell gets the value "000:00:00" near
                // the end of the method.
                c1FG[1, 1] = m_Res.GetString("PE_TOTAL");


                //
                //ANALOG SPUREN PARAMETER SPALTEN
                //
                int vor = 0;                    //VORSCHUB
                // Analog track i uses columns 2 + vor to 4 + vor, with vor = 3 * i: time, set
                // value, gradient. For i = 1 that is columns 5, 6 and 7. The loop runs over
                // ASpuren.Length while the column count uses m_nAnalogeSpuren, so the two must
                // agree for the blocks to fit the size set above.
                for (int i = 0; i < ASpuren.Length; i++) //Spaltentitel
                {
                    // The same name goes into all three columns of row 0. Because row 0 allows
                    // merging, these cells can be shown as one title spanning the whole track.
                    c1FG[0, 2 + vor] = c1FG[0, 3 + vor] = c1FG[0, 4 + vor] = ASpuren[i].Name.Trim();
                    //Headline
                    c1FG[1, 2 + vor] = m_Res.GetString("PE_TIME");
                    c1FG[1, 3 + vor] = m_Res.GetString("PE_SETVAL");
                    c1FG[1, 4 + vor] = m_Res.GetString("PE_GRAD");


                    //segment time as start time (not editable)
                    C1.Win.C1FlexGrid.CellRange cellrange = c1FG.GetCellRange(2, 4 + vor, 2, 4 + vor);
                    // In the Start row the gradient cell is grey and flagged DONT_EDIT. It shows
                    // the unit text "[.../s]" set a few steps below.
                    cellrange.Style = c1FG.Styles["Grey"];
                    cellrange.UserData = DONT_EDIT;

                    cellrange = c1FG.GetCellRange(2, 2 + vor, 2, 2 + vor);
                    // The Start-row time cell of each analog track is likewise grey and DONT_EDIT,
                    // and shows "Start".
                    cellrange.Style = c1FG.Styles["Grey"];
                    cellrange.UserData = DONT_EDIT;

                    
                    ((C1.Win.C1FlexGrid.RowCol)c1FG.Cols[2 + vor]).Editor = maskedTextBox;

                    c1FG[2, 2 + vor] = "Start";
                    c1FG[2, 4 + vor] = "[.../s]";

                    //Ramp Intensity
                    ((C1.Win.C1FlexGrid.RowCol)c1FG.Cols[4 + vor]).Visible = false;
                    
                    //All segment ramp-values are read-only, but first segment individual
                    if (i > 0)
                    {
                        // For every analog track after the first, the whole time column from the
                        // Start row down is grey and DONT_EDIT. Only track 0 keeps editable
                        // segment times; ChangeTimeValuesForMetrotec brings the data of the other
                        // tracks in line with this.
                        cellrange = c1FG.GetCellRange(2, 2 + vor, c1FG.Rows.Count - 1, 2 + vor);
                        cellrange.Style = c1FG.Styles["Grey"];
                        cellrange.UserData = DONT_EDIT;
                    }

                    // Moves on to the next three-column analog block.
                    vor += 3;                   //Spalte
                }

                //
                //DIGITAL SPUREN PARAMETER SPALTEN
                //
                for (int i = 0; i < DSpuren.Length; i++) //Spaltentitel
                {
                    // Digital blocks start after all analog ones. With 8 analog tracks, vor is 24
                    // here, so the first digital track uses columns 26 to 32 and its name is
                    // repeated across all seven of them.
                    c1FG[0, 2 + vor] = c1FG[0, 3 + vor] = c1FG[0, 4 + vor] = c1FG[0, 5 + vor] = c1FG[0, 6 + vor] = c1FG[0, 7 + vor] = c1FG[0, 8 + vor] = DSpuren[i].Name.Trim();

                    //Headline
                    c1FG[1, 2 + vor] = m_Res.GetString("PE_TIME");

                    //Time as start time (not editable)
                    c1FG[2, 2 + vor] = "Start";

                    C1.Win.C1FlexGrid.CellRange cellrange = c1FG.GetCellRange(2, 2 + vor, 2, 2 + vor);
                    // This flags only the Start cell. The next range covers it again together with
                    // the segment rows and also sets the grey style.
                    cellrange.UserData = DONT_EDIT;
             
                    cellrange = c1FG.GetCellRange(2, 2 + vor, c1FG.Rows.Count - 1, 2 + vor);
                    cellrange.Style = c1FG.Styles["Grey"];
                    // The time column of every digital track is read-only from the Start row down,
                    // including track 0, so digital segment times are never entered here.
                    cellrange.UserData = DONT_EDIT;

                    ((C1.Win.C1FlexGrid.RowCol)c1FG.Cols[2 + vor]).Editor = maskedTextBox;

                    //CheckBoxen ohne Überschrift
                    for (int j = 1; j < 7; j++)   
                    {
                        // Checkbox captions are numbered across all digital tracks: j + i * 6
                        // gives 1 to 6 for track 0 and 7 to 12 for track 1, in columns 3 + vor to
                        // 8 + vor.
                        c1FG[1, 3 + vor + j - 1] = (j + i * 6).ToString();
                        // Centres the checkbox image in each of the six checkbox columns.
                        c1FG.Cols[3 + vor + j - 1].ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;

                        //check boxes initial setzen für alle Segmente außer Start -  FlexGrid-CHECK-FIX +
                        for (int k = 2; k < c1FG.Rows.Count; k++)
                        {
                            // Every row from the Start row down gets an explicit Unchecked state,
                            // so each cell shows a checkbox from the start. Rows 0 and 1 keep
                            // their header text.
                            c1FG.SetCellCheck(k, 3 + vor + j - 1,  C1.Win.C1FlexGrid.CheckEnum.Unchecked);
                        }
                    }

                    // Moves on to the next seven-column digital block.
                    vor += 7;                   //Spalte
                }
                
               
                //FESTE ZELLEN NEU FORMATIEREN
                c1FG[2, 1] = "000:00:00";

               
                //Make sure autosize is switched on
                c1FG.AutoResize = true;
                // Column widths are fitted only after all header texts are in place, so they match
                // the final content.
                c1FG.AutoSizeCols();

            }
            catch(Exception Exc)
            {
                // The error is written to the log file at error level before the message box
                // appears.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED2) Exception: " + Exc.Message);
                MessageBox.Show(Exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        // Umkonfigurieren der Time Columns für Metrotec - da werden nur Start Time in der Editor-Liste angezeigt
        private void ChangeTimeValuesForMetrotec()
        {
            // Analog-Arrays
            for (int j = 1; j < m_nAnalogeSpuren; j++)                                      // Nur vom zweiten bis zum letzten Analog-Parameter
            {
                // Runs over segment indices 0 to m_AnzSegmente - 1 of track j. SegmASpuren must
                // hold at least that many segments for each of the m_nAnalogeSpuren tracks.
                for (int i = 0; i < m_AnzSegmente; i++)
                {
                    // Segment 0 of tracks 1 and up always gets -32000, whatever track 0 holds for
                    // it.
                    if (i == 0)  // Das erste wird sowieso deaktiviert, setze auf den negativsten Wert
                        SegmASpuren[j, i].SegmTime = -32000;    
                    else
                    {
                        // Only the sign of track 0's time carries over, not its value. For
                        // example, if SegmASpuren[0, 4].SegmTime is 90, track j gets 1 for segment
                        // 4; if it is -1, track j gets -32000.
                        if (SegmASpuren[0, i].SegmTime >= 0)    // Ist die Zeit des ersten Analog-Parameters >= 0, setze 1
                            SegmASpuren[j, i].SegmTime = 1;
                        else
                            SegmASpuren[j, i].SegmTime = -32000;    // sonst setze auf den negativsten Wert
                    }
                }
            }

            // Digital-Arrays
            for (int j = 0; j < m_nDigitaleSpuren; j++)
            {
                // Digital tracks start at j = 0. Unlike the analog loop, no digital track is
                // skipped, because the source of the times is analog track 0.
                for (int i = 0; i < m_AnzSegmente; i++)
                {
                    // As on the analog side, segment 0 of each digital track gets -32000
                    // unconditionally.
                    if (i == 0)  // Das erste wird sowieso deaktiviert, setze auf den negativsten Wert
                        SegmDSpuren[j, i].SegmTime = -32000;
                    else
                    {
                        // The same rule reads analog track 0, not a digital track. Track 0's times
                        // must therefore be set before this method is called, or the digital
                        // tracks follow values that are out of date.
                        if (SegmASpuren[0, i].SegmTime >= 0)   // Ist die Zeit des ersten Analog-Parameters >= 0, setze 1
                            SegmDSpuren[j, i].SegmTime = 1;
                        else
                            SegmDSpuren[j, i].SegmTime = -32000;
                    }
                }
            }
        }

        #endregion
    }
}
