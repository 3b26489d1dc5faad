/*
 * Handles the program editor's toolbar and menu commands for printing, PDF export, and moving a
 * program between the editor and a connected programmer device. Print preview, print and PDF
 * export each call PrepareForPrinting first, which fills the chart and grid arrays through ref
 * parameters. For the KS108 type it splits the wide editor grid c1FG into narrower page grids; for
 * other types it hands over the live grids. Download and upload branch on m_ProgType: KS108 goes
 * through SendRecipeFrm and recipe files, ETH350x through device-specific upload and download
 * routines, and every other type through the analog and digital track routines followed by the
 * additional parameters. Device routines return integer codes where 0 means success; failures are
 * shown, written to the error file and logged.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;
using TordeVel;
using PELRAVELProjectBase;
using GALMEVIA;


namespace GALMEVIA
{
    //*************************************************
    //  Declaration of class for watching the Program
    //*************************************************

    internal partial class ProgramEditor : Form
    {
        //********************************************************
        //  Declaration of ToolBar - Evens for class GALMEVIA
        //********************************************************

        //********************************************************
        // Named event: neuToolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'neuToolStripButton'</summary>
        //********************************************************

        private void neuToolStripButton_Click(object sender, EventArgs e)
        {
            // Each toolbar button forwards to the matching menu item handler with the same sender
            // and arguments, so toolbar and menu run one code path. Behaviour changes belong in
            // the menu handlers.
            NewMI_Click(sender, e);
        }

        //********************************************************
        // Named event: speichernToolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'speichernToolStripButton'</summary>
        //********************************************************

        private void speichernToolStripButton_Click(object sender, EventArgs e)
        {
            // Same forwarding pattern as the new button: the save button reuses SaveMI_Click
            // unchanged.
            SaveMI_Click(sender, e);
        }

        //********************************************************
        // Named event: trashToolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'trashToolStripButton'</summary>
        //********************************************************

        private void trashToolStripButton_Click(object sender, EventArgs e)
        {
            // Delete is handled entirely by DeleteProgMI_Click; this handler adds no checks of its
            // own.
            DeleteProgMI_Click(sender, e);
        }

        //********************************************************
        // Named event: druckenToolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'druckenToolStripButton'</summary>
        //********************************************************

        private void druckenToolStripButton_Click(object sender, EventArgs e)
        {
            // Printing from the toolbar goes through PrintMI_Click, including its printer dialog.
            PrintMI_Click(sender, e);
        }

        //********************************************************
        // Named event: pdfToolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'pdfToolStripButton'</summary>
        //********************************************************

        private void pdfToolStripButton_Click(object sender, EventArgs e)
        {
            // PDF export from the toolbar goes through PdfExportMI_Click, including its chart
            // header handling.
            PdfExportMI_Click(sender, e);
        }


        //********************************************************
        //  Declaration of Exit- and Print- Evens for class GALMEVIA
        //********************************************************

        //********************************************************
        // Named event: ExitMI_Click
        // Class:ProgramEditor
        /// <summary>Event for 'ExitMenuItem'</summary>
        //********************************************************

        private void ExitMI_Click(Object sender, EventArgs e)
        {
            // Closing the form raises the form's normal closing events, so any close-time handling
            // elsewhere in the class still runs.
            this.Close();
        }

        //********************************************************
        // Named event: PrintPreviewMI_Click
        // Class:ProgramEditor
        /// <summary>Event for 'PrintPreviewMI'</summary>
        //********************************************************

        private void PrintPreviewMI_Click(object sender, EventArgs e)
        {
            try
            {
                // The array sizes chosen here do not determine what is printed: PrepareForPrinting
                // assigns new arrays to both ref parameters before it returns true.
                C1.Win.C1Chart.C1Chart[] charts = new C1.Win.C1Chart.C1Chart[1];
                C1.Win.C1FlexGrid.C1FlexGrid[] c1Tmp = new C1.Win.C1FlexGrid.C1FlexGrid[1];
                // If preparation fails, it has already shown and logged the error and returned
                // false, so nothing is drawn.
                if (PrepareForPrinting(ref charts, ref c1Tmp) == true)
                {
                    // The preview dialog opens only when DrawTheDocument reports success; the same
                    // argument pattern (false, grids, true) is used for real printing below.
                    if (m_PrintClass.DrawTheDocument(this, charts, false, c1Tmp, true) == true)
                        m_PrintClass.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from drawing or the preview dialog are shown through the shared
                // message helper instead of propagating out of the click handler.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }

        //********************************************************
        // Named event: PrintMI_Click
        // Class:ProgramEditor
        /// <summary>Event for 'PrintMI'</summary>
        //********************************************************

        private void PrintMI_Click(object sender, EventArgs e)
        {
            try
            {
                // As in the preview, these initial arrays are replaced inside PrepareForPrinting.
                C1.Win.C1Chart.C1Chart[] charts = new C1.Win.C1Chart.C1Chart[1];
                C1.Win.C1FlexGrid.C1FlexGrid[] c1Tmp = new C1.Win.C1FlexGrid.C1FlexGrid[1];

                // Wegen Wechel in die Print-Vorschau das PrepareForPrinting() noch einmal aufrufen !!
                if (PrepareForPrinting(ref charts, ref c1Tmp) == true)
                {
                    // The printer dialog appears only after preparation succeeded. Cancelling it
                    // ends the command without drawing anything.
                    if (printDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // The chosen printer settings must be copied into m_PrintClass before
                        // DrawTheDocument, so the layout is computed for the selected printer.
                        m_PrintClass.PrinterSettings = printDialog1.PrinterSettings;
                        if (m_PrintClass.DrawTheDocument(this, charts, false, c1Tmp, true) == true)
                            m_PrintClass.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, drawing or printing are reported here; no partial print
                // state is rolled back.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }

        //********************************************************
        // Named event: PrintPageSetupMI_Click
        // Class:ProgramEditor
        /// <summary>Event for 'PrintPageSetupMI'</summary>
        //********************************************************

        private void PrintPageSetupMI_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is seeded from m_PrintClass so it opens with the page and printer
                // settings currently in use.
                pageSetupDialog1.PageSettings = m_PrintClass.PageSettings;
                pageSetupDialog1.PrinterSettings = m_PrintClass.PrinterSettings;
                pageSetupDialog1.Document = m_PrintClass.Document;
                // EnableMetric makes the dialog show margins in metric units.
                pageSetupDialog1.EnableMetric = true;

                // Settings are copied back only when the user confirms; on cancel m_PrintClass
                // keeps its previous settings.
                if (pageSetupDialog1.ShowDialog() == DialogResult.OK)
                {
                    m_PrintClass.PageSettings = pageSetupDialog1.PageSettings;
                    m_PrintClass.PrinterSettings = pageSetupDialog1.PrinterSettings;
                }
            }
            catch (Exception ex)
            {
                // Page setup failures are only reported; the print settings remain as they were
                // before the failure point.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }

        //********************************************************
        // Named event: PdfExportMI_Click
        // Class:ProgramEditor
        /// <summary>Event for 'PdfExportMI'</summary>
        //********************************************************

        private void PdfExportMI_Click(object sender, EventArgs e)
        {
            try
            {
                // Two chart slots are allocated here, unlike the single slot in preview and print,
                // but PrepareForPrinting overwrites the array in every successful branch.
                C1.Win.C1Chart.C1Chart[] charts = new C1.Win.C1Chart.C1Chart[2];
                C1.Win.C1FlexGrid.C1FlexGrid[] c1Tmp = new C1.Win.C1FlexGrid.C1FlexGrid[1];
                if (PrepareForPrinting(ref charts, ref c1Tmp) == true)
                {
                    // The PDF is built from the same prepared charts and grids that printing uses,
                    // so grid splitting for KS108 applies here too.
                    m_PrintClass.CreateProgrammerPdfFile(this, charts, c1Tmp);

                    // Text im Char muss aus sein
                    c1Chart1.Header.Visible = false;
                    // PrepareForPrinting turns the chart headers on (in its KS108 branch), so
                    // after export both headers are switched off again to restore the on-screen
                    // charts.
                    c1Chart2.Header.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Unlike preview and print, export errors are written to the log with a tag and
                // then shown in a message box.
                TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR,
                    "(NI-PED17) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //********************************************************
        // Named event: PrepareForPrinting
        // Class:ProgramEditor
        /// <summary>
        /// formatiert die Chart-Diagramme und die A,B,A&B Grids
        /// </summary>
        /// <param name="charts">Array der zu formatierenden Diagramme</param>
        /// <param name="c1Tmp">Array der zu formatierenden Grids</param>
        /// <returns>Result of Preparation</returns>
        //********************************************************

        private bool PrepareForPrinting(ref C1.Win.C1Chart.C1Chart[] charts, ref C1.Win.C1FlexGrid.C1FlexGrid[] c1Tmp)
        {
            try
            {
                // charts is always replaced with a two-element array holding c1Chart1 and
                // c1Chart2, whatever the caller passed in.
                charts = new C1.Win.C1Chart.C1Chart[2];
                Int16 nPNr = 0;
                // The header text defaults to this fixed word but is used only in the KS108
                // branch, where it is replaced by the recipe number and program name.
                string strHeader = "Rezept";
                // With no program selected, SelectedIndex is -1 and this index throws; the catch
                // below then reports the error and the method returns false.
                string szProgram = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];

                if (m_ProgType == PROGRAMMERTYPE.KS108)    // KS108
                {
                    // KS108 output gets one page grid per analog track plus one per pair of
                    // digital tracks. Example: 3 analog and 5 digital tracks give 3 + ceil(5 / 2)
                    // = 3 + 3 = 6 grids.
                    int nPages = m_nAnalogeSpuren + (int)Math.Ceiling((double)m_nDigitaleSpuren / 2);

                    // i is the running index into c1Tmp; it continues from the analog loop into
                    // the digital loop, so digital pages follow the analog ones.
                    int i = 0;
                    nPNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                    // The header is the program number padded to three digits, an underscore and
                    // the trimmed program name. Example: number 7 and " Test " give "007_Test".
                    strHeader = nPNr.ToString("000") + "_" + szProgram.Trim();
                    c1Tmp = new C1.Win.C1FlexGrid.C1FlexGrid[nPages];
                    for (int n = 0; n < m_nAnalogeSpuren; n++)
                    {
                        // Each analog page grid has the full row count of c1FG but only 8 columns:
                        // 3 shared leading columns plus up to 5 track columns.
                        c1Tmp[i] = new C1.Win.C1FlexGrid.C1FlexGrid();
                        c1Tmp[i].Rows.Count = c1FG.Rows.Count;
                        c1Tmp[i].Cols.Count = 8;
                        c1Tmp[i].Rows[0].AllowMerging = true;
                        for (int r = 0; r < c1FG.Rows.Count; r++)
                        {
                            int nTmpCol = 0;
                            int c;
                            // The first three columns of c1FG are copied to every page, together
                            // with their cell styles, so each printed page keeps the same leading
                            // columns.
                            for (c = 0; c < 3 && c < c1FG.Cols.Count; c++)
                            {
                                C1.Win.C1FlexGrid.CellRange cell = c1FG.GetCellRange(r, c);
                                c1Tmp[i].SetCellStyle(r, nTmpCol, cell.Style);
                                c1Tmp[i][r, nTmpCol++] = c1FG[r, c];
                            }
                            // Analog track i occupies 5 columns of c1FG starting after the 3
                            // shared ones. Example: i = 0 uses columns 3 to 7; i = 1 uses columns
                            // 8 to 12.
                            int pos = 3 + i * 5;
                            // The loop stops at 8 target columns, after 5 source columns, or at
                            // the end of c1FG, whichever comes first, so a short source grid
                            // leaves trailing columns empty.
                            for (int k = pos; nTmpCol < 8 && k < pos + 5 && k < c1FG.Cols.Count; k++)
                            {
                                C1.Win.C1FlexGrid.CellRange cell = c1FG.GetCellRange(r, k);
                                c1Tmp[i].SetCellStyle(r, nTmpCol, cell.Style);
                                if (r == 0)
                                    c1Tmp[i][r, nTmpCol++] = c1FG[r, k];
                                else
                                    c1Tmp[i][r, nTmpCol++] = c1FG[r, k];
                            }
                        }
                        // Column widths are fitted to the copied content before the grid is handed
                        // to the print class.
                        c1Tmp[i].AutoSizeCols();
                        i++;
                    }

                    // n advances by 2 because each digital page covers two digital tracks; this
                    // matches the ceiling division used to size c1Tmp.
                    for (int n = 0; n < m_nDigitaleSpuren; n += 2)
                    {
                        c1Tmp[i] = new C1.Win.C1FlexGrid.C1FlexGrid();
                        c1Tmp[i].Rows.Count = c1FG.Rows.Count;
                        // Digital page grids have GBSEGM_COL columns, and the copy loop below
                        // never fills past that count.
                        c1Tmp[i].Cols.Count = GBSEGM_COL;
                        c1Tmp[i].Rows[0].AllowMerging = true;
                        for (int r = 0; r < c1FG.Rows.Count; r++)
                        {
                            int nTmpCol = 0;
                            int c;
                            for (c = 0; c < 3 && c < c1FG.Cols.Count; c++)
                            {
                                C1.Win.C1FlexGrid.CellRange cell = c1FG.GetCellRange(r, c);
                                c1Tmp[i].SetCellStyle(r, nTmpCol, cell.Style);
                                c1Tmp[i][r, nTmpCol++] = c1FG[r, c];
                            }
                            // Column 4 of c1FG is copied as the fourth page column for data rows.
                            // In the header row it is replaced by three spaces, although the cell
                            // style is still copied.
                            C1.Win.C1FlexGrid.CellRange cell4 = c1FG.GetCellRange(r, 4);
                            c1Tmp[i].SetCellStyle(r, nTmpCol, cell4.Style);
                            if (r > 0)
                                c1Tmp[i][r, nTmpCol++] = c1FG[r, 4];
                            else
                                c1Tmp[i][r, nTmpCol++] = "   ";
                            // Digital columns start after all analog track columns, 3 per digital
                            // track. Example: with 3 analog tracks and n = 2, pos = 3 + 15 + 6 =
                            // 24, so columns 24 to 29 are candidates.
                            int pos = 3 + m_nAnalogeSpuren * 5 + n * 3;
                            for (int k = pos; nTmpCol < GBSEGM_COL && k < pos + 6 && k < c1FG.Cols.Count; k++)
                            {
                                C1.Win.C1FlexGrid.CellRange cell = c1FG.GetCellRange(r, k);
                                c1Tmp[i].SetCellStyle(r, nTmpCol, cell.Style);
                                if (r == 0)
                                    c1Tmp[i][r, nTmpCol++] = c1FG[r, k];
                                else
                                {
                                    // Plain cells are copied as their value. Cells carrying a
                                    // checkbox are printed as the text "True" or "False", where
                                    // only the Checked state counts as true.
                                    if (c1FG.GetCellCheck(r, k) == CheckEnum.None)
                                        c1Tmp[i][r, nTmpCol++] = c1FG[r, k];
                                    else
                                    {
                                        bool b = c1FG.GetCellCheck(r, k) == CheckEnum.Checked;
                                        c1Tmp[i][r, nTmpCol++] = b.ToString();
                                    }
                                }
                            }
                        }
                        c1Tmp[i].AutoSizeCols();
                        i++;
                    }

                    // Both chart headers get the same text at the top and are made visible for
                    // KS108 output. PdfExportMI_Click hides them again after export, while preview
                    // and print leave them visible.
                    c1Chart1.Header.Text = strHeader;
                    c1Chart1.Header.Compass = CompassEnum.North;
                    c1Chart1.Header.Visible = true;
                    c1Chart2.Header.Text = strHeader;
                    c1Chart2.Header.Compass = CompassEnum.North;
                    c1Chart2.Header.Visible = true;
                    charts[0] = c1Chart1;
                    charts[1] = c1Chart2;
                    return true;
                }
                else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
                {
                    // ETH350x output uses the two live editor grids directly rather than copies,
                    // so anything the print class does to them affects the on-screen grids.
                    c1Tmp = new C1.Win.C1FlexGrid.C1FlexGrid[2];
                    charts[0] = c1Chart1;
                    charts[1] = c1Chart2;
                    c1Tmp[0] = c1FG;
                    c1Tmp[1] = c1FG2;
                    return true;
                }
                else
                {
                    // All other programmer types print the single live editor grid c1FG.
                    c1Tmp = new C1.Win.C1FlexGrid.C1FlexGrid[1];
                    charts[0] = c1Chart1;
                    charts[1] = c1Chart2;
                    c1Tmp[0] = c1FG;
                    return true;
                }
            }
            catch (Exception ex)
            {
                TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR,
                    "(NI-PED17) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached only after an exception was reported; callers treat false as "do not print".
            return false;
        }

        //********************************************************
        //  Declaration of Download- and Upload- Evens
        //********************************************************

        //********************************************************
        // Named event: downloadtoolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'downtoadtoolStripButton'</summary>
        //********************************************************

        private void downloadtoolStripButton_Click(object sender, EventArgs e)
        {
            // When a send right is configured, the user must pass the credential dialog first; a
            // false result cancels the download before anything is written.
            if (m_ConfigData.CnfConfig.SendVal != UserRights.None)
            {
                UserAndPasswordForm frm = new UserAndPasswordForm(m_CultureString);
                if (!frm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData))
                    return;
            }

            // With no send right configured, the download proceeds straight away without any
            // prompt.
            WriteProgramInToDevice();
        }

        //********************************************************
        // Named method: WriteProgramInToDevice
        // Class:ProgramEditor
        /// <summary>
        /// hiermit wird das Programm in den Programmgeber geschrieben
        /// </summary>
        //********************************************************

        private void WriteProgramInToDevice()
        {
            if (m_ProgType == PROGRAMMERTYPE.KS108)
            {
                // For KS108 the send form is opened in download mode (last argument false), and
                // WriteRezeptToKS108 runs after the form closes whatever its dialog result.
                SendRecipeFrm frm = new SendRecipeFrm(m_Programmer, m_ProgID, m_Server, m_Res, m_ConfigData, this, false);
                frm.ShowDialog();

                WriteRezeptToKS108();
            }
            else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
            {
                // The 3508 and 3504 share one download routine; every other ETH350x device type
                // uses the 2404 routine.
                if (m_DeviceType == (Int16)ETH35XDEVTYPES.DEVTYPE_3508 ||
                    m_DeviceType == (Int16)ETH35XDEVTYPES.DEVTYPE_3504)
                    DownloadProgramTo3504();
                else
                    DownloadProgramTo2404();
                // For ETH350x the additional parameters are written after the program download
                // without checking whether the download succeeded.
                WriteAddParameterToDevice();
            }
            else
            {
                // The program number defaults to 1 when nothing is selected in PNrComboBox or the
                // selected item is null.
                Int16 nPNr = 1;
                object obj;

                if (PNrComboBox.SelectedIndex >= 0)
                {
                    obj = PNrComboBox.Items[PNrComboBox.SelectedIndex];
                    if (obj != null)
                        nPNr = Convert.ToInt16(obj);
                }

                string szTmp = m_Res.GetString("ASK_DOWNLOAD");
                // The resource text contains the placeholder &POS&, which is replaced by the
                // program number before asking the user to confirm.
                szTmp = szTmp.Replace("&POS&", nPNr.ToString());
                if (ShowMessage(szTmp, "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;
                    string szL;
                    szL = "Schreibe Programm: "+ this.ProgramComboBox.Text+"Nr.: "+nPNr.ToString() + " zu Programmgeber: " + 
                        this.ProgrammerComboBox.Text+" Regleradresse: "+m_DevAddr.ToString();
                    // A trace log entry records the program name, number, programmer and
                    // controller address before any write starts.
                    TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_TRACE, szL);

                    // The && operator means digital tracks are written only if the analog write
                    // returned 0, and additional parameters only if both returned 0.
                    if (WriteAnalogTracks(nPNr) == 0 && WriteDigitalTracks(nPNr) == 0)
                        WriteAddParameterToDevice();

                    // The wait cursor is restored only on this normal path; an exception escaping
                    // the write calls would leave it set.
                    this.Cursor = Cursors.Default;
                }
            }
        }

        //********************************************************
        // Named event: uploadtoolStripButton_Click
        // Class:ProgramEditor
        /// <summary>Event for 'uploadtoolStripButton'</summary>
        //********************************************************

        private void uploadtoolStripButton_Click(object sender, EventArgs e)
        {
            // Upload has no rights check, unlike the download button.
            ReadProgramFromDevice();
        }

        //********************************************************
        // Named method: ReadProgramFromDevice
        // Class:ProgramEditor
        /// <summary>
        ///  hiermit wird das Programm vom Programmgeber gelesen 
        /// </summary>
        //********************************************************

        private void ReadProgramFromDevice()
        {
            // Fragen ob die lokalen Daten vorher gesichert werden sollen
            if (bCellsChanged == true)
            {
                // If cells were changed, the user may save first, because the upload below
                // overwrites the editor contents. Answering No discards nothing yet, but the data
                // is replaced by the upload.
                if (ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    SaveMI_Click(null, null);
                }
            }

            if (m_ProgType == PROGRAMMERTYPE.KS108)
            {
                // For KS108 the send form opens in upload mode (last argument true); the editor is
                // rebuilt only when the form returns OK and names a copied file.
                SendRecipeFrm frm = new SendRecipeFrm(m_Programmer, m_ProgID, m_Server, m_Res, m_ConfigData, this, true);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    if (!String.IsNullOrEmpty(frm.LastCopiedFile))
                    {
                        // The order is fixed: the recipe file is parsed and read before the grid
                        // is built and filled, and the diagram is drawn last from the filled data.
                        ParseRezeptFile(frm.LastCopiedFile);
                        ReadRezeptFromKS108();
                        MakeEditorGridKS108();
                        FillEditorGridKS108();
                        MakeProgLineDiagramKS108();

                    }
                }
            }
            else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
            {
                if (m_DeviceType == (Int16)ETH35XDEVTYPES.DEVTYPE_3508 ||
                    m_DeviceType == (Int16)ETH35XDEVTYPES.DEVTYPE_3504)
                {
                    // ETH350x upload rebuilds everything in sequence: program data, editor grid,
                    // additional parameters, then the diagram, so each step finds the data of the
                    // step before.
                    UploadProgramFrom3504();
                    Fill350xProgramDataGrid();
                    MakeEditorGrid3504();
                    FillEditorGrid3504();
                    ReadAddParameterFromDevice();
                    MakeAddParaGrid();
                    FillAddParameterGrid();
                    MakeProgLineDiagram3504();
                }
                else
                {
                    // Non-3504/3508 devices follow the same sequence with the 2404 routines.
                    UploadProgramFrom2404();
                    Fill240xProgramDataGrid();
                    MakeEditorGrid2404();
                    FillEditorGrid2404();
                    ReadAddParameterFromDevice();
                    MakeAddParaGrid();
                    FillAddParameterGrid();
                    MakeProgLineDiagram2404();
                }
            }
            else
            {
                Int16 nPNr = 1;
                object obj;

                if (PNrComboBox.SelectedIndex >= 0)
                {
                    obj = PNrComboBox.Items[PNrComboBox.SelectedIndex];
                    if (obj != null)
                        nPNr = Convert.ToInt16(obj);
                }

                string szTmp = m_Res.GetString("ASK_UPLOAD");
                szTmp = szTmp.Replace("&POS&", nPNr.ToString());
                if (ShowMessage(szTmp, "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;

                    // The editor grid is rebuilt before reading, so it is already reset even if
                    // the read then fails.
                    MakeEditorGrid();

                    // As with the download, digital tracks are read only if the analog read
                    // returned 0, and the grid is filled only when both succeeded.
                    if (ReadAnalogTracks(nPNr) == 0 && ReadDigitalTracks(nPNr) == 0)  // Lesen OK
                    {
                        FillEditorGrid();
                        MakeAddParaGrid();
                        // Here the additional parameter grid is created before the values are
                        // read, unlike the ETH350x branch, which reads first.
                        ReadAddParameterFromDevice();
                        FillAddParameterGrid();

                        MakeProgLineDiagram();
                    }
                    this.Cursor = Cursors.Default;
                }
            }
        }

        //********************************************************
        // Named method: WriteAddParameterToDevice
        // Class:ProgramEditor
        /// <summary>
        /// Schreiben der Zusatzparameter zum Programm
        /// </summary>
        /// <returns>Return-Code</returns>
        //********************************************************

        private Int32 WriteAddParameterToDevice()
        {
            Int32 nRetCode = 0;
            try
            {
                // Nothing is written when no additional parameters are configured or the array is
                // null or empty; this counts as success and returns 0.
                if (m_NoAddParameter <= 0 || AddParameter == null || AddParameter.Length <= 0)
                    return 0;

                // A first pass counts writable entries so the OPC item array can be sized exactly.
                // An entry qualifies when its value is above -32000 or the device type is 46 or
                // higher.
                Int32 nNoValidRecords = 0;
                for (int i = 0; i < AddParameter.Length; i++)
                {
                    if (AddParameter[i].Value > -32000 || m_DeviceType >= 46)
                        nNoValidRecords++;
                }

                // If every entry is filtered out, nothing is sent and 0 is returned.
                if (nNoValidRecords == 0)
                    return 0;

                Opc.Da.ItemValue[] itemvalues = new Opc.Da.ItemValue[nNoValidRecords];

                Int32 j = 0;
                for (int i = 0; i < AddParameter.Length; i++)
                {
                    if (AddParameter[i].Value > -32000 || m_DeviceType >= 46)
                    {
                        // Entries without an item name receive a generated name, which is also
                        // stored back into AddParameter. Example: index 7 becomes "NoItemName007".
                        if (String.IsNullOrEmpty(AddParameter[i].ItemName))
                            AddParameter[i].ItemName = "NoItemName" + i.ToString("000");

                        itemvalues[j] = new Opc.Da.ItemValue();
                        itemvalues[j].ItemName = AddParameter[i].ItemName;
                        itemvalues[j].ItemPath = null;
                        itemvalues[j].Quality = Opc.Da.Quality.Good;
                        // The client handle is taken from the hash code of the item name.
                        itemvalues[j].ClientHandle = itemvalues[j].ItemName.GetHashCode();
                        itemvalues[j].Value = AddParameter[i].Value;
                        j++;
                    }
                }

                // All qualifying parameters are sent in one write call to m_Server, which returns
                // one result per item.
                Opc.IdentifiedResult[] results = m_Server.Write(itemvalues);
                if (results == null || results.Length < 0)
                    return -1;

                for (int i = 0; i < results.Length; i++)
                {
                    // Each failed item increments nRetCode and is shown, written to the error file
                    // and logged; the loop continues so every failure is reported.
                    if (results[i].ResultID.Succeeded() == false)
                    {
                        nRetCode++;
                        string sTmp = "Fehler: " + results[i].ResultID.ToString() + " beim Schreiben zu Item " + AddParameter[i].ItemName;
                        ShowMessage(sTmp, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        WriteToErrorFile(sTmp);
                        TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR, sTmp);
                    }
                }

                // Return codes: 0 success, -1 no results, -2 at least one item failed, -3 an
                // exception occurred.
                if (nRetCode == 0)
                {
                    string szParaString = itemvalues.Length.ToString() + " Zusatzparameter wurden erfolgreich geschrieben!";
                    TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_TRACE, szParaString);
                }
                else
                    return -2;

                return 0;
            }
            catch (Exception ex)
            {
                TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR,
                    "(NI-PED181) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                WriteToErrorFile(ex.Message);
            }

            return -3;
        }

        //********************************************************
        // Named method: ReadAddParameterFromDevice
        // Class:ProgramEditor
        /// <summary>
        /// Lesen der Zusatzparameter zum Programm
        /// </summary>
        /// <returns>Return-Code</returns>
        //********************************************************

        private Int32 ReadAddParameterFromDevice()
        {
            Int32 nRetCode = 0;
            try
            {
                // Same early exit as the write: no configured parameters means nothing to read and
                // a return of 0.
                if (m_NoAddParameter <= 0 || AddParameter == null || AddParameter.Length <= 0)
                    return 0;

                // Unlike the write, there is no value filter here, so every entry is counted and
                // read.
                int nNoRecords = 0;
                for (int i = 0; i < AddParameter.Length; i++)
                {
                    nNoRecords++;
                }

                if (nNoRecords == 0)
                    return 0;

                Opc.Da.Item[] itemvalues = new Opc.Da.Item[nNoRecords];

                Int32 j = 0;
                for (int i = 0; i < AddParameter.Length; i++)
                {
                    // Blank item names get the same generated "NoItemName" plus three-digit index
                    // as in the write, so reads and writes address the same item names.
                    if (String.IsNullOrEmpty(AddParameter[i].ItemName))
                        AddParameter[i].ItemName = "NoItemName" + i.ToString("000");

                    itemvalues[j] = new Opc.Da.Item();
                    itemvalues[j].ItemName = AddParameter[i].ItemName;
                    itemvalues[j].ItemPath = null;
                    // j and i advance together in this loop, so itemvalues[i] is the item just
                    // created.
                    itemvalues[j].ClientHandle = itemvalues[i].ItemName.GetHashCode();
                    j++;
                }

                // All items are read in one call; each result lines up with its AddParameter entry
                // by index.
                Opc.Da.ItemValueResult[] results = m_Server.Read(itemvalues);

                if (results == null || results.Length < 0)
                    return -1;

                for (int i = 0; i < results.Length; i++)
                {
                    if (results[i].ResultID.Succeeded() == false)
                    {
                        nRetCode++;
                        string sTmp = "Fehler: " + results[i].ResultID.ToString() + " beim Lesen vom Item " + AddParameter[i].ItemName;
                        ShowMessage(sTmp, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        WriteToErrorFile(sTmp);
                        TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR, sTmp);
                    }
                    else
                        AddParameter[i].Value = (float)Opc.Convert.ChangeType(results[i].Value, typeof(float));
                }

                // Return codes match WriteAddParameterToDevice: 0, -1, -2 on item failures, -3 on
                // exception.
                if (nRetCode == 0)
                {
                    string szParaString = itemvalues.Length.ToString() + " Zusatzparameter wurden erfolgreich gelesen!";
                    TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_TRACE, szParaString);
                }
                else
                    return -2;

                return 0;
            }
            catch (Exception ex)
            {
                TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR,
                    "(NI-PED181) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                WriteToErrorFile(ex.Message);
            }

            return -3;
        }

        //********************************************************
        // Named method: WriteAnalogTracks
        // Class:ProgramEditor
        /// <summary>
        /// hiermit werden die Analogen Spuren geschrieben
        /// </summary>
        /// <param name="nPNr">Recipenr</param>
        /// <returns>Return-Code</returns>
        //********************************************************

        private Int32 WriteAnalogTracks(Int16 nPNr)
        {
            Int32 nRetCode = 0;
            try
            {
                // With no analog tracks there is nothing to write, and 0 is returned.
                if (m_nAnalogeSpuren <= 0)
                    return 0;

                // One ReadWriteKSx instance, bound to m_Server and the interface m_nIfc, serves
                // every track and block in this call.
                TordeVel.ReadWriteKSx ReadWrite1 = new TordeVel.ReadWriteKSx(m_Server, m_nIfc);

                for (int n = 0; n < m_nAnalogeSpuren; n++)
                {
                    byte btSpurAdr = (byte)ASpuren[n].Addr;
                    Int16 nFbNr = ASpuren[n].FbNr;
                    float[] afValues = new float[GBSEGM_COL];
                    float[] afTimes = new float[GBSEGM_COL];

                    Int16 nFbNrStart = -1;
                    Int16 nRetWrite = 0;
                    // For KS408 and KS22I the start value, taken from segment 0, is written
                    // separately first. If that fails, the error is counted and reported, and the
                    // whole track is skipped.
                    if (m_DeviceType == (Int16)KSTYPES.KS408 || m_DeviceType == (Int16)KSTYPES.KS22I)
                    {
                        nFbNrStart = -1;
                        nRetWrite = ReadWrite1.WriteStartWert(btSpurAdr, nFbNr, SegmASpuren[n,0].SetValue, false);
                        if (nRetWrite != 0)
                        {
                            nRetCode++;
                            string szTmp;

                            szTmp = m_Res.GetString("WRITEERR_STARTVALUE");
                            szTmp = szTmp.Replace("&SPUR&", (n + 1).ToString());
                            szTmp = szTmp + " ( rc = " + nRetWrite.ToString() + " )";

                            ShowMessage(szTmp, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            WriteToErrorFile(szTmp);
                            TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR, szTmp);

                            continue;
                        }
                    }
                    else
                        nFbNrStart = (Int16)ASpuren[n].FbNr;

                    // The segment count without segment 0 is split into whole blocks of GBSEGM_COL
                    // segments by integer division. Example: 21 segments with 10 columns give (21
                    // - 1) / 10 = 2 blocks.
                    Int16 nNoBlocks = (Int16)((m_AnzSegmente - 1) / GBSEGM_COL);
                    for (int j = 0; j < nNoBlocks; j++)
                    {
                        // Block function block numbers are stored per program. Example: with 2
                        // blocks, program 3 block 1 uses column 1 + (3 - 1) * 2 = 5 of AProgFbNr.
                        nFbNr = AProgFbNr[n, j + (nPNr - 1) * nNoBlocks];
                        // Each block is read from the device before it is written. A negative
                        // result aborts the whole method with -1, so tracks after it are not
                        // written.
                        nRetWrite = (Int16)ReadAnalogTracks(nPNr, n, j, ref afValues, ref afTimes, ReadWrite1);
                        if (nRetWrite < 0)
                        {
                            string szError = "Lesen vor schreiben von Analogspur " + n.ToString() + " mit rc = " +
                                nRetWrite.ToString() + " abgebrochen";
                            WriteToErrorFile(szError);
                            TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR, szError);
                            return -1;
                        }

                        for (int k = 0; k < GBSEGM_COL; k++)
                        {
                            // The +1 offset skips segment 0, which holds the start value. Example:
                            // block 1 with 10 columns takes segments 11 to 20.
                            afValues[k] = SegmASpuren[n, k + j * GBSEGM_COL + 1].SetValue;
                            afTimes[k] = SegmASpuren[n, k + j * GBSEGM_COL + 1].SegmTime;
                        }
                        if (m_DeviceType != (Int16)KSTYPES.KS408 && afValues.Length > GBCYCLES_COL)
                        {
                            afValues[GBSEGM_COL] = SegmASpuren[n, 0].SetValue;
                        }

                        // The values and times of the block are written with the configured time
                        // base m_TimeBase.
                        nRetWrite = ReadWrite1.WriteProgramValues(btSpurAdr, nFbNr, afValues, afTimes,
                            m_TimeBase,
                            false, nFbNrStart);
                        if (nRetWrite != 0)
                        {
                            nRetCode++;

                            string szTmp = m_Res.GetString("WRITEERR_SEGMENT");
                            szTmp = szTmp.Replace("&BLOCK&", j.ToString("0"));
                            szTmp = szTmp.Replace("&SPUR&", (n + 1).ToString());
                            szTmp = szTmp + " ( rc = " + nRetWrite.ToString() + " )";

                            ShowMessage(szTmp, m_Res.GetString("PROGRAMMER_ERR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            WriteToErrorFile(szTmp);
                            TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR, szTmp);

                            // A failed block write is counted and reported, then the remaining
                            // blocks of this track are skipped and the next track is tried.
                            break;
                        }
                    }
                }

                // Returns 0 when every track and block succeeded, and -3 after counted failures;
                // an exception ends in -1 below.
                if (nRetCode == 0)
                    TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_TRACE, "Analogspuren ohne Fehler geschrieben");
                else
                {
                    string szTmp = "Beim Schreiben der Analogspuren sind " + nRetCode.ToString() + " Fehler aufgetreten!";
                    TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_TRACE, szTmp);
                    WriteToErrorFile(szTmp);

                    return -3;
                }

                return 0;
            }
            catch (Exception ex)
            {
                TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.LOGLEVEL.PELRAVEL_LOG_ERROR,
                    "(NI-PED18) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                WriteToErrorFile(ex.Message);
            }

            return -1;
        }

        //********************************************************
        // Named method:DeleteOldKS108Prog
        // Class:ProgramEditor
        /// <summary>
        /// Tabellen löschen
        /// </summary>
        //********************************************************

        private void DeleteOldKS108Prog()
        {
            try
            {
                // Nothing is deleted unless both a program and a program number are selected.
                if (ProgramComboBox.SelectedIndex < 0)
                    return;

                if (PNrComboBox.SelectedIndex < 0)
                    return;

                Int16 nProgNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                string szProgName = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                szProgName = szProgName.Trim();
                // Single quotes in the name are doubled so it can sit inside the SQL string
                // literal. Example: a'b becomes a''b.
                string szProgNameSql = szProgName.Replace("'", "''");

                // The program database is opened as a dBase-type file with the .cdb extension,
                // from the program file, program path and configured base and data directories.
                DatabaseAccess DbAccess = new DatabaseAccess(new DBFILE
                {
                    FileName = this.m_ProgramFile,
                    Path = this.m_ProgramPath,
                    ExecutingAssembly = Application.ExecutablePath,
                    BaseDir = m_ConfigData.CnfData.szBaseDir,
                    SubDir = m_ConfigData.CnfData.szDataDir
                }, false, (Int16)TordeVel.DBTYPE.DBASE, 1, m_CultureString, ".cdb");

                if (DbAccess != null)
                {
                    DataTable MyTable = null;
                    // Only rows of the selected program name and recipe number are selected, so
                    // other recipes of the same program remain.
                    string cmd = "SELECT * FROM SpurenKS108Analog" + " WHERE ProgName = '" + szProgNameSql + "'" + " AND RezeptNr = " + nProgNr.ToString();
                    if (DbAccess.GetDataTableForWriting(ref MyTable, cmd, "SpurenKS108Analog") == true)
                    {
                        if (MyTable != null)
                        {
                            foreach (DataRow MyRow in MyTable.Rows)
                            {
                                // Each matching row is marked deleted, and CloseForWriting for
                                // this table is called after all rows are marked.
                                MyRow.Delete();
                            }
                            DbAccess.CloseForWriting("SpurenKS108Analog");
                        }
                    }
                    // The table variable is reused for the digital tracks, so it is disposed and
                    // cleared before the second query.
                    MyTable.Dispose(); MyTable = null;

                    // The digital track table is cleared with the same filter and the same
                    // mark-then-close order as the analog table.
                    cmd = "SELECT * FROM SpurenKS108Digital" + " WHERE ProgName = '" + szProgNameSql + "'" + " AND RezeptNr = " + nProgNr.ToString();
                    if (DbAccess.GetDataTableForWriting(ref MyTable, cmd, "SpurenKS108Digital") == true)
                    {
                        if (MyTable != null)
                        {
                            foreach (DataRow MyRow in MyTable.Rows)
                            {
                                MyRow.Delete();
                            }
                            DbAccess.CloseForWriting("SpurenKS108Digital");
                        }
                    }
                    // The database is closed once, after both tables are processed.
                    DbAccess.CloseDB();
                }
            }
            catch (Exception ex)
            {
                // Any database error is shown through the shared message helper, and nothing is
                // returned to the caller.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }
    }
}
