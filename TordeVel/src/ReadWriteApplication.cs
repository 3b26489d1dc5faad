/*
 * Loads and saves diagram window layouts as XML through a typed DataSet, and reads and writes
 * polygon point lists through a second DataSet. Read opens the file into m_Dia and reads the
 * single header row. It then fills the line, bar, table and process chart arrays by selecting the
 * rows that match the header's project name and each diagram index. Write copies the caller's
 * arrays into the same fields, creates an empty file and adds rows for each chart, and Update then
 * writes the file and releases m_Dia. The header, chart arrays, m_Dia and m_FileName are instance
 * state shared by the public entry points and the private helpers, so the header must be read or
 * set before any chart helper runs.
 */
using System;
using System.Text;
using TordeVel.Schemas;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;

namespace TordeVel
{
    /// <summary>
    /// Holds one diagram file at a time. Create or Open fills m_Dia and m_FileName, the header and
    /// chart helpers read or add rows in m_Dia, and Update or Close releases it. An instance is not
    /// meant for two files at once, because every helper works on the same fields.
    /// </summary>
    public class ReadWriteApplication
    {
        /// <summary>
        /// In-memory copy of the diagram file, set by Create or Open and disposed and set to null
        /// by Update or Close. Every read and write helper returns false at once while it is null.
        /// </summary>
        private XMLSchemaDiagrams m_Dia = null;

        /// <summary>
        /// Path that Update writes m_Dia back to. Create and Open set it, and Update clears it
        /// after a successful write, so a second Update without a new Create or Open returns false.
        /// </summary>
        private string m_FileName;
        /// <summary>
        /// Header with the active project name and the number of line, bar, table and process
        /// diagrams. The chart helpers use its counts to size or bound their loops, and the read
        /// helpers use its name in every row filter.
        /// </summary>
        private DIAHEADER m_DiaHeader;
        /// <summary>
        /// Line chart settings staged between the public Read or Write and the private helpers.
        /// Reading replaces the array, while writing uses the array the caller passed in Write.
        /// </summary>
        private LINECHART[] m_LineChart;
        private BARCHART[] m_BarChart;
        private TABLE[] m_Tables;
        private PROCESS[] m_Process;
        /// <summary>
        /// Localised string source, rebuilt from the caller's culture on each public Read, Write,
        /// ReadPolygon and WritePolygon call. It supplies the MSG_NOTEXIST text for the
        /// missing-file warning.
        /// </summary>
        private PELRAVELResources m_res = null;
#region PUBLIC FUNCTIONS        

        /// <summary>
        /// Nothing is set up here, so every public call must open or create a file, or assign the
        /// header, before the helpers can do anything.
        /// </summary>
        public ReadWriteApplication()
        {
        }

        /// <summary>
        /// Fills polyData with one X/Y pair per row of the Polygon table in szFile. It returns true
        /// after a successful read, even when the table has no rows, and in that case polyData is
        /// left as the caller passed it. A missing file shows a localised warning and returns
        /// false, while any exception during loading or conversion is swallowed and also returns
        /// false.
        /// </summary>
        public bool ReadPolygon(ref POLYGONDATA polyData, string szFile, string szSoftwareType, string szCulture)
        {
            DataSetPolygon dsPgon = null;
            try
            {
                m_res = new PELRAVELResources(szCulture);
                // The file is checked before parsing, so a missing path gets a user-visible
                // message instead of failing silently in the catch block below.
                if (!File.Exists(szFile))
                {
                    string szMsg = m_res.GetString("MSG_NOTEXIST");
                    if (szMsg != null)
                    {
                        // The localised message carries an &NAME& placeholder, which is swapped
                        // for the path. For example, a text such as "File &NAME& not found"
                        // becomes "File C:\poly.xml not found".
                        szMsg = szMsg.Replace("&NAME&", szFile);
                    }

                    MessageBox.Show(szMsg, "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                dsPgon = new DataSetPolygon();
                // XmlReadMode.Auto lets the file's own inline schema, if it has one, take part in
                // loading. Without one, the data is fitted to the typed DataSet's tables.
                dsPgon.ReadXml(szFile, XmlReadMode.Auto);
                DataTable dtPoly = dsPgon.Polygon;
                // polyData is only replaced when at least one row exists, so an empty polygon file
                // leaves the caller's previous data untouched.
                if (dtPoly.Rows.Count > 0)
                {
                    DataRow dr = null;
                    polyData = new POLYGONDATA();
                    // Both arrays get the row count, so Xi and Yi always have the same length
                    // after a read. Row i gives point i, for example the third row gives Xi[2] and
                    // Yi[2].
                    polyData.Xi = new double[dtPoly.Rows.Count];
                    polyData.Yi = new double[dtPoly.Rows.Count];
                    for (int i = 0; i < dtPoly.Rows.Count; i++)
                    {
                        dr = dtPoly.Rows[i];
                        polyData.Xi[i] = Convert.ToDouble(dr["Xi"]);
                        polyData.Yi[i] = Convert.ToDouble(dr["Yi"]);
                    }

                }
                // The DataSet is disposed on both the success path and the failure path, so no
                // instance outlives the call.
                if (dsPgon != null)
                {
                    dsPgon.Dispose();
                    dsPgon = null;
                }
                return true;
            }
            catch
            {
                if (dsPgon != null)
                {
                    dsPgon.Dispose();
                    dsPgon = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves polyData as rows of the Polygon table in szFile, replacing any existing file.
        /// polyData is passed by ref but only read here. It returns false after swallowing any
        /// exception.
        /// </summary>
        public bool WritePolygon(ref POLYGONDATA polyData, string szFile, string szSoftwareType, string szCulture)
        {
            DataSetPolygon dsPgon = null;
            try
            {
                m_res = new PELRAVELResources(szCulture);
                // The existing file is removed first, so the output holds only the points written
                // in this call.
                if (File.Exists(szFile))
                {
                    File.Delete(szFile);
                }
                DataRow dr = null;
                dsPgon = new DataSetPolygon();
                // An empty DataSet is written first, which creates the file before any rows exist.
                // The final write further down overwrites it with the full content.
                dsPgon.WriteXml(szFile, XmlWriteMode.IgnoreSchema);
                DataTable dtPoly = dsPgon.Polygon;

                // The loop stops at the shorter of the two arrays. For example, Xi with 4 values
                // and Yi with 3 values gives 3 rows, and the fourth X is dropped.
                for (int i = 0; i < polyData.Xi.Length && i < polyData.Yi.Length; i++)
                {
                    dr = dtPoly.NewRow();
                    dr["Xi"] = polyData.Xi[i];
                    dr["Yi"] = polyData.Yi[i];
                    dtPoly.Rows.Add(dr);
                    // AcceptChanges marks each added row as unchanged. With
                    // XmlWriteMode.IgnoreSchema the rows are still written as current data.
                    dtPoly.AcceptChanges();

                }
                if (dsPgon != null)
                {
                    dsPgon.AcceptChanges();
                    // This second write replaces the empty file created above with the populated
                    // Polygon table.
                    dsPgon.WriteXml(szFile, XmlWriteMode.IgnoreSchema);
                    dsPgon.Dispose();
                    dsPgon = null;
                }
                return true;
            }
            catch
            {
                if (dsPgon != null)
                {
                    dsPgon.Dispose();
                    dsPgon = null;
                }
            }
            return false;

        }

        /// <summary>
        /// Loads a whole diagram configuration from szFile into DiaData. The order is fixed: Open,
        /// then GetDiaHeader, then the line, bar, table and process readers, each copying its array
        /// into DiaData right after it runs. The chart readers' own return values are not checked,
        /// so the method returns true once the header was read.
        /// </summary>
        public bool Read(ref APPLDIAS DiaData, string szFile, string szSoftwareType, string szCulture)
        {
            m_res = new PELRAVELResources(szCulture);
            // Open returns false both for a missing file and for a load error it has already
            // reported, and both cases then show the not-exist warning.
            if (!Open(szFile))
            {
                string szMsg = m_res.GetString("MSG_NOTEXIST");
                if (szMsg != null)
                {
                    szMsg = szMsg.Replace("&NAME&", szFile);
                }
                
                MessageBox.Show(szMsg, "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The header must be read before the chart readers, because they size their arrays
            // from its counts and filter rows by its project name. Without a header row the file
            // is closed and nothing is copied to DiaData.
            if (!GetDiaHeader())
            {
                Close();
                return false;
            }
            // Each chart reader replaces its field with a new array, and the assignment right
            // after hands that array to the caller.
            DiaData.DiaHeader = m_DiaHeader;
            ReadLineChartConfiguration();
            DiaData.LineChartData = m_LineChart;
            ReadBarChartConfiguration();
            DiaData.BarChartData = m_BarChart;
            ReadTableChartConfiguration();
            DiaData.TableData = m_Tables;
            ReadProcessChartConfiguration();
            DiaData.ProcessData = m_Process;
            // Close disposes m_Dia, since nothing from the file is needed after the arrays have
            // been copied out.
            Close();

            return true;
        }

        /// <summary>
        /// Saves DiaData to szFile, replacing any existing file. The header row is written first,
        /// then the chart tables, then Update writes the DataSet to disk. As in Read, only the
        /// header write's result decides the return value.
        /// </summary>
        public bool Write(APPLDIAS DiaData, string szFile, string szSoftwareType, string szCulture)
        {
            m_res = new PELRAVELResources(szCulture);
            // Delete reports its own exceptions and its result is not checked, so a file that
            // cannot be deleted shows up again through Create.
            Delete(szFile);

            // Create writes an empty DataSet to the path, so a failure here means the target
            // cannot be written. The user still sees the MSG_NOTEXIST text.
            if (!Create(szFile))
            {
                string szMsg = m_res.GetString("MSG_NOTEXIST");
                if (szMsg != null)
                {
                    szMsg = szMsg.Replace("&NAME&", szFile);
                }

                MessageBox.Show(szMsg, "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The caller's header and arrays are copied into fields because the private write
            // helpers take no parameters and read only these fields.
            m_DiaHeader = DiaData.DiaHeader;
            m_LineChart = DiaData.LineChartData;
            m_BarChart = DiaData.BarChartData;
            m_Tables = DiaData.TableData;
            m_Process = DiaData.ProcessData;
            // A failed header write ends the save before any chart rows are added, and Close
            // discards the DataSet without writing it.
            if (!WriteDiaHeader())
            {
                Close();
                return false;
            }

            WriteLineChartConfiguration();
            WriteBarChartConfiguration();
            WriteTableChartConfiguration();
            WriteProcessChartConfiguration();

            // Update writes all rows to m_FileName and disposes m_Dia. Without it the file would
            // keep only the empty content written by Create.
            Update();
            // Update has already set m_Dia to null, so this Close call does nothing on the success
            // path. It releases the DataSet if Update returned false before disposing it.
            Close();

            return true;
        }

        /// <summary>
        /// Create a new diagrams.  If it exists, it will be deleted
        /// </summary>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public bool Create(string szFileName)
        {
            // On success m_Dia is a fresh, empty diagram DataSet bound to szFileName, ready for
            // WriteDiaHeader and the chart writers. Exceptions are reported through
            // MESSAGE.Exception and give false.
            try
            {
                if (File.Exists(szFileName))
                {
                    Delete(szFileName);
                }
                m_Dia = new XMLSchemaDiagrams();
                // Writing the empty DataSet at once checks that the path is writable and leaves a
                // valid, empty file in place even if no later Update happens.
                m_Dia.WriteXml(szFileName, XmlWriteMode.IgnoreSchema);
                m_FileName = szFileName;
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Open an existing diagram
        /// </summary>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public bool Open(string szFileName)
        {
            try
            {
                // A missing file returns false without a message. Read shows its own warning in
                // that case.
                if (!File.Exists(szFileName))
                {
                    return false;
                }
                m_Dia = new XMLSchemaDiagrams();
                // Any earlier m_Dia is replaced without being disposed, so callers are expected to
                // Close or Update before opening another file.
                m_Dia.ReadXml(szFileName, XmlReadMode.Auto);
                m_FileName = szFileName;
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Close an opened diagram
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            // Close is safe to call repeatedly, since a null m_Dia is skipped and the result is
            // always true. Changes are not saved here, because only Update writes.
            if (m_Dia != null)
            {
                m_Dia.Dispose();
                m_Dia = null;
            }
            return true;
        }

        /// <summary>
        /// Delete the existing diagrams
        /// </summary>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public bool Delete(string szFileName)
        {
            try
            {
                // A path that does not exist counts as success. Only an exception from the file
                // system, such as a locked file, gives false after being reported.
                if (File.Exists(szFileName))
                {
                    File.Delete(szFileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Update existing diagrams configurations
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            try
            {
                // Both m_Dia and m_FileName are required, so Update after Close, or a second
                // Update, returns false without touching the file.
                if (m_Dia != null && m_FileName != null)
                {
                    m_Dia.AcceptChanges();
                    m_Dia.WriteXml(m_FileName, XmlWriteMode.IgnoreSchema);
                    // The DataSet is released after writing, so Update also ends the open session,
                    // just as Close does.
                    m_Dia.Dispose();
                    m_Dia = null;
                    m_FileName = null;
                    return true;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

#endregion

#region WRITE DIAGRAMS CONFIGURATION

        /// <summary>
        /// Adds one row to the Standard table from m_DiaHeader. It is public, but it only works
        /// between Create or Open and Update, because it needs m_Dia. Write calls it once on a new,
        /// empty DataSet, so GetDiaHeader later finds exactly this row first.
        /// </summary>
        public bool WriteDiaHeader()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                // The table is looked up by name in the DataSet's Tables collection. Each chart
                // helper does the same for its own table.
                DataTable dt = m_Dia.Tables["Standard"];

                // The four counts written here are what the reader later uses as array sizes,
                // whatever the actual arrays held.
                DataRow dr = dt.NewRow();
                dr["ActiveProject"] = m_DiaHeader.szName;
                dr["NoLineDia"] = m_DiaHeader.NoLineDia;
                dr["NoBarDia"] = m_DiaHeader.NoBarDia;
                dr["NoTableDia"] = m_DiaHeader.NoTableDia;
                dr["NoProcessDia"] = m_DiaHeader.NoProcessDia;
                dt.Rows.Add(dr);
                dt.AcceptChanges();
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes one LineChart row per line diagram and one SingleLine row per line in its two
        /// line groups. Each row is keyed by ProjectName and DiaNo, and SingleLine rows also by
        /// Group and LineNo. Returns false if there is no open DataSet or if any write throws, and
        /// a throw can leave some rows already added.
        /// </summary>
        private bool WriteLineChartConfiguration()
        {
            try
            {
                if (m_Dia != null)
                {
                    DataTable dt = m_Dia.Tables["LineChart"];

                    // The loop is bounded by both the header count and the array length. For
                    // example, NoLineDia 3 with two charts writes rows for DiaNo 0 and 1 only.
                    for (int i = 0; i < m_DiaHeader.NoLineDia && i < m_LineChart.Length; i++)
                    {
                        DataRow dr = dt.NewRow();
                        dr["ProjectName"] = m_LineChart[i].szName;
                        // DiaNo is the array position, which ReadLineChartConfiguration uses to
                        // put each chart back at the same index.
                        dr["DiaNo"] = i;
                        dr["Refresh"] = m_LineChart[i].Refresh;
                        dr["DisplayIntv"] = m_LineChart[i].DisplayIntv;
                        dr["DiagramMode"] = m_LineChart[i].DiagramMode;
                        dr["HisGroup"] = m_LineChart[i].HisGroup;
                        dr["xItem"] = m_LineChart[i].xItem;
                        // Colours are stored by Name and restored with ColorFromStoredName.
                        dr["ChartBackColor"] = m_LineChart[i].ChartBackColor.Name;
                        // Enum values such as ChartBorder and the C1.Win.C1Chart positions, shapes
                        // and sources are stored by their ToString names. On reading, Enum.Parse
                        // turns those names back into values.
                        dr["ChartBorder"] = m_LineChart[i].ChartBorder.ToString();
                        dr["PlotBackcolor"] = m_LineChart[i].PlotBackcolor.Name;
                        dr["FontName"] = m_LineChart[i].FontName;
                        dr["FontSize"] = m_LineChart[i].FontSize;
                        dr["FontUnit"] = m_LineChart[i].FontUnit.ToString();
                        dr["GdiCharset"] = m_LineChart[i].GdiCharset;
                        dr["GdiVerticalFont"] = m_LineChart[i].GdiVerticalFont;
                        dr["Bold"] = m_LineChart[i].Bold;
                        dr["Italic"] = m_LineChart[i].Italic;
                        dr["Strikeout"] = m_LineChart[i].Strikeout;
                        dr["Underline"] = m_LineChart[i].Underline;
                        dr["FooterVisible"] = m_LineChart[i].FooterVisible;
                        dr["FooterPosition"] = m_LineChart[i].FooterPosition.ToString();
                        dr["Footertext"] = m_LineChart[i].Footertext;
                        dr["HeaderVisible"] = m_LineChart[i].HeaderVisible;
                        dr["HeaderPosition"] = m_LineChart[i].HeaderPosition.ToString();
                        dr["Headertext"] = m_LineChart[i].Headertext;
                        dr["LegendVisible"] = m_LineChart[i].LegendVisible;
                        dr["LegendPosition"] = m_LineChart[i].LegendPosition.ToString();
                        dr["LoLoAlarmZoneVisible"] = m_LineChart[i].LoLoAlarmZoneVisible;
                        dr["LoLoAlarmZoneColor"] = m_LineChart[i].LoLoAlarmZoneColor.Name;
                        dr["LoLoAlarmZoneShape"] = m_LineChart[i].LoLoAlarmZoneShape.ToString();
                        dr["LoLoAlarmZoneSource"] = m_LineChart[i].LoLoAlarmZoneSource.ToString();
                        dr["LoLoAlarmZoneLineIndex"] = m_LineChart[i].LoLoAlarmZoneLineIndex;
                        dr["LoLoAlarmZonePolygonFile"] = m_LineChart[i].LoLoAlarmZonePolygonFile;
                        dr["LoAlarmZoneVisible"] = m_LineChart[i].LoAlarmZoneVisible;
                        dr["LoAlarmZoneColor"] = m_LineChart[i].LoAlarmZoneColor.Name;
                        dr["LoAlarmZoneShape"] = m_LineChart[i].LoAlarmZoneShape.ToString();
                        dr["LoAlarmZoneSource"] = m_LineChart[i].LoAlarmZoneSource.ToString();
                        dr["LoAlarmZoneLineIndex"] = m_LineChart[i].LoAlarmZoneLineIndex;
                        dr["LoAlarmZonePolygonFile"] = m_LineChart[i].LoAlarmZonePolygonFile;
                        dr["HiAlarmZoneVisible"] = m_LineChart[i].HiAlarmZoneVisible;
                        dr["HiAlarmZoneColor"] = m_LineChart[i].HiAlarmZoneColor.Name;
                        dr["HiAlarmZoneShape"] = m_LineChart[i].HiAlarmZoneShape.ToString();
                        dr["HiAlarmZoneSource"] = m_LineChart[i].HiAlarmZoneSource.ToString();
                        dr["HiAlarmZoneLineIndex"] = m_LineChart[i].HiAlarmZoneLineIndex;
                        dr["HiAlarmZonePolygonFile"] = m_LineChart[i].HiAlarmZonePolygonFile;
                        dr["HiHiAlarmZoneVisible"] = m_LineChart[i].HiHiAlarmZoneVisible;
                        dr["HiHiAlarmZoneColor"] = m_LineChart[i].HiHiAlarmZoneColor.Name;
                        dr["HiHiAlarmZoneShape"] = m_LineChart[i].HiHiAlarmZoneShape.ToString();
                        dr["HiHiAlarmZoneSource"] = m_LineChart[i].HiHiAlarmZoneSource.ToString();
                        dr["HiHiAlarmZoneLineIndex"] = m_LineChart[i].HiHiAlarmZoneLineIndex;
                        dr["HiHiAlarmZonePolygonFile"] = m_LineChart[i].HiHiAlarmZonePolygonFile;
                        dr["HoleIfError"] = m_LineChart[i].HoleIfError;
                        dr["Left"] = m_LineChart[i].Left;
                        dr["Top"] = m_LineChart[i].Top;
                        dr["Height"] = m_LineChart[i].Height;
                        dr["Width"] = m_LineChart[i].Width;
                        // WindowState is stored as an enum name such as Maximized, which
                        // GetStateFromString maps back by substring.
                        dr["WindowState"] = m_LineChart[i].WindowState.ToString();
                        dt.Rows.Add(dr);
                        dt.AcceptChanges();
                    }

                    // Line entries go to a separate table. They are written in a second pass after
                    // all chart rows, and each row repeats the chart's ProjectName and DiaNo to
                    // link it back.
                    dt = m_Dia.Tables["SingleLine"];

                    for (int i = 0; i < m_DiaHeader.NoLineDia && i < m_LineChart.Length; i++)
                    {
                        // Each group's LineNo restarts at 0, so a line is identified by DiaNo,
                        // Group and LineNo together. For example, the second line of group 1 in
                        // diagram 0 is stored with DiaNo 0, Group 1, LineNo 1.
                        for (int ii = 0; ii < m_LineChart[i].LinesGrp0.Length; ii++)
                        {
                            DataRow dr = dt.NewRow();
                            dr["ProjectName"] = m_LineChart[i].szName;
                            dr["LineNo"] = ii;
                            dr["DiaNo"] = i;
                            dr["Group"] = 0;
                            dr["ItemID"] = m_LineChart[i].LinesGrp0[ii].ItemID;
                            dr["LineColor"] = m_LineChart[i].LinesGrp0[ii].LineColor.Name;
                            dr["LinePattern"] = m_LineChart[i].LinesGrp0[ii].LinePattern.ToString();
                            dr["LineThickness"] = m_LineChart[i].LinesGrp0[ii].LineThickness;
                            dr["SymbolColor"] = m_LineChart[i].LinesGrp0[ii].SymbolColor.Name;
                            dr["SymbolShape"] = m_LineChart[i].LinesGrp0[ii].SymbolShape.ToString();
                            dr["SymbolSize"] = m_LineChart[i].LinesGrp0[ii].SymbolSize;
                            dr["SymbolOutline"] = m_LineChart[i].LinesGrp0[ii].SymbolOutline;
                            dt.Rows.Add(dr);
                            dt.AcceptChanges();
                        }
                        for (int ii = 0; ii < m_LineChart[i].LinesGrp1.Length; ii++)
                        {
                            DataRow dr = dt.NewRow();
                            dr["ProjectName"] = m_LineChart[i].szName;
                            dr["LineNo"] = ii;
                            dr["DiaNo"] = i;
                            dr["Group"] = 1;
                            dr["ItemID"] = m_LineChart[i].LinesGrp1[ii].ItemID;
                            dr["LineColor"] = m_LineChart[i].LinesGrp1[ii].LineColor.Name;
                            dr["LinePattern"] = m_LineChart[i].LinesGrp1[ii].LinePattern.ToString();
                            dr["LineThickness"] = m_LineChart[i].LinesGrp1[ii].LineThickness;
                            dr["SymbolColor"] = m_LineChart[i].LinesGrp1[ii].SymbolColor.Name;
                            dr["SymbolShape"] = m_LineChart[i].LinesGrp1[ii].SymbolShape.ToString();
                            dr["SymbolSize"] = m_LineChart[i].LinesGrp1[ii].SymbolSize;
                            dr["SymbolOutline"] = m_LineChart[i].LinesGrp1[ii].SymbolOutline;
                            dt.Rows.Add(dr);
                            dt.AcceptChanges();
                        }
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes one BarChart row per bar diagram and one Bar row per bar it contains. The loop
        /// bounds and keys follow the line chart writer, with BarNo giving a bar's position.
        /// Returns false without a DataSet or after a reported exception.
        /// </summary>
        private bool WriteBarChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["BarChart"];
                DataRow dr = null;
                int i, ii;
                // Only diagrams below both NoBarDia and the array length are written, in array
                // order, with DiaNo set to the index.
                for (i = 0; i < m_DiaHeader.NoBarDia && i < m_BarChart.Length; i++)
                {
                    dr = dt.NewRow();
                    dr["ProjectName"] = m_BarChart[i].szName;
                    dr["DiaNo"] = i;
                    dr["Refresh"] = m_BarChart[i].Refresh;
                    dr["ChartBackColor"] = m_BarChart[i].ChartBackColor.Name;
                    dr["ChartBorder"] = m_BarChart[i].ChartBorder.ToString();
                    dr["PlotBackcolor"] = m_BarChart[i].PlotBackcolor.Name;
                    dr["FontName"] = m_BarChart[i].FontName;
                    dr["FontSize"] = m_BarChart[i].FontSize;
                    dr["FontUnit"] = m_BarChart[i].FontUnit.ToString();
                    dr["GdiCharset"] = m_BarChart[i].GdiCharset;
                    dr["GdiVerticalFont"] = m_BarChart[i].GdiVerticalFont;
                    dr["Bold"] = m_BarChart[i].Bold;
                    dr["Italic"] = m_BarChart[i].Italic;
                    dr["Strikeout"] = m_BarChart[i].Strikeout;
                    dr["Underline"] = m_BarChart[i].Underline;
                    dr["Left"] = m_BarChart[i].Left;
                    dr["Top"] = m_BarChart[i].Top;
                    dr["Height"] = m_BarChart[i].Height;
                    dr["Width"] = m_BarChart[i].Width;
                    dr["WindowState"] = m_BarChart[i].WindowState.ToString();
                    dt.Rows.Add(dr);
                    dt.AcceptChanges();
                }
                // Bars are written in a second pass to their own table and keyed by ProjectName,
                // DiaNo and BarNo, so the reader can rebuild each Bars array in the same order.
                dt = m_Dia.Tables["Bar"];
                for (i = 0; i < m_DiaHeader.NoBarDia && i < m_BarChart.Length; i++)
                {
                    // Bars.Length is read for every written diagram, so each of those diagrams
                    // needs a Bars array, even an empty one.
                    for (ii = 0; ii < m_BarChart[i].Bars.Length; ii++)
                    {
                        dr = dt.NewRow();
                        dr["ProjectName"] = m_BarChart[i].szName;
                        dr["DiaNo"] = i;
                        dr["BarNo"] = ii;
                        dr["ItemID"] = m_BarChart[i].Bars[ii].ItemID;
                        dr["StandardColor"] = m_BarChart[i].Bars[ii].StandardColor.Name;
                        // ErrorColor is written here and read back by
                        // ReadBarChartConfiguration.
                        dr["ErrorColor"] = m_BarChart[i].Bars[ii].ErrorColor.Name;
                        dr["LoLoAlarmColor"] = m_BarChart[i].Bars[ii].LoLoAlarmColor.Name;
                        dr["LoAlarmColor"] = m_BarChart[i].Bars[ii].LoAlarmColor.Name;
                        dr["HiAlarmColor"] = m_BarChart[i].Bars[ii].HiAlarmColor.Name;
                        dr["HiHiAlarmColor"] = m_BarChart[i].Bars[ii].HiHiAlarmColor.Name;
                        dr["FooterVisible"] = m_BarChart[i].Bars[ii].FooterVisible;
                        dr["FooterPosition"] = m_BarChart[i].Bars[ii].FooterPosition.ToString();
                        dr["Footertext"] = m_BarChart[i].Bars[ii].Footertext;
                        dr["HeaderVisible"] = m_BarChart[i].Bars[ii].HeaderVisible;
                        dr["HeaderPosition"] = m_BarChart[i].Bars[ii].HeaderPosition.ToString();
                        dr["Headertext"] = m_BarChart[i].Bars[ii].Headertext;
                        dr["LegendVisible"] = m_BarChart[i].Bars[ii].LegendVisible;
                        dr["LegendPosition"] = m_BarChart[i].Bars[ii].LegendPosition.ToString();
                        dt.Rows.Add(dr);
                        dt.AcceptChanges();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Stores each table diagram as one TableDia row per item ID. The chart-level values (name,
        /// refresh, position, size, window state) are repeated on every row of that diagram. A
        /// diagram with no item IDs therefore writes no rows at all.
        /// </summary>
        private bool WriteTableChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["TableDia"];

                for (int i = 0; i < m_DiaHeader.NoTableDia && i < m_Tables.Length; i++)
                {
                    // For example, a table with ItemID {"A","B"} at index 0 gives two rows, DiaNo
                    // 0 with ItemNo 0 and ItemID A, and DiaNo 0 with ItemNo 1 and ItemID B, both
                    // carrying the same Left, Top, Height and Width.
                    for (int ii = 0; ii < m_Tables[i].ItemID.Length; ii++)
                    {
                        DataRow dr = dt.NewRow();

                        dr["ProjectName"] = m_Tables[i].szName;
                        dr["DiaNo"] = i;
                        dr["ItemNo"] = ii;
                        dr["Refresh"] = m_Tables[i].Refresh;
                        dr["ItemID"] = m_Tables[i].ItemID[ii];
                        dr["Left"] = m_Tables[i].Left;
                        dr["Top"] = m_Tables[i].Top;
                        dr["Height"] = m_Tables[i].Height;
                        dr["Width"] = m_Tables[i].Width;
                        dr["WindowState"] = m_Tables[i].WindowState.ToString();
                        dt.Rows.Add(dr);
                        dt.AcceptChanges();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes one ProcessDia row per process diagram, up to the smaller of NoProcessDia and the
        /// array length. Each row holds the diagram's file name, position, size and window state.
        /// </summary>
        private bool WriteProcessChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["ProcessDia"];

                for (int i = 0; i < m_DiaHeader.NoProcessDia && i < m_Process.Length; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr["ProjectName"] = m_Process[i].szName;
                    dr["DiaNo"] = i;
                    dr["FileName"] = m_Process[i].FileName;
                    dr["Left"] = m_Process[i].Left;
                    dr["Top"] = m_Process[i].Top;
                    dr["Height"] = m_Process[i].Height;
                    dr["Width"] = m_Process[i].Width;
                    dr["WindowState"] = m_Process[i].WindowState.ToString();
                    dt.Rows.Add(dr);
                    dt.AcceptChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
#endregion

#region Read DIAGRAMS CONFIGURATION
        /// <summary>
        /// Copies the first row of the Standard table into m_DiaHeader. It needs an open DataSet
        /// and returns false when the table is empty. The chart readers depend on it having run,
        /// since it sets both their array sizes and the project name in their filters.
        /// </summary>
        public bool GetDiaHeader()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["Standard"];
                DataRow dr = null;
              
                // A file without a header row is rejected here, which stops Read before any chart
                // table is touched.
                if (dt.Rows.Count < 1)
                {
                    return false;
                }
                // Only the first row is used. Any later rows in Standard are ignored.
                dr = dt.Rows[0];
                // The first argument of each DBUTILS.GetDbValue call is a value of the target
                // type, here a string and for the counts a short, so it sets the overload and the
                // result type.
                m_DiaHeader.szName = DBUTILS.GetDbValue("", "ActiveProject", dr);
                m_DiaHeader.NoLineDia = DBUTILS.GetDbValue((short)0, "NoLineDia", dr);
                m_DiaHeader.NoBarDia = DBUTILS.GetDbValue((short)0, "NoBarDia", dr);
                m_DiaHeader.NoTableDia = DBUTILS.GetDbValue((short)0, "NoTableDia", dr);
                m_DiaHeader.NoProcessDia = DBUTILS.GetDbValue((short)0, "NoProcessDia", dr);
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds m_LineChart from the LineChart and SingleLine tables. The array size is
        /// NoLineDia, and each diagram index is looked up by the header's project name. Unknown
        /// enum names or missing cells throw, and the exception is reported, giving false with
        /// m_LineChart only partly filled.
        /// </summary>
        private bool ReadLineChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["LineChart"];
                DataRow dr = null;
                // The array length comes from the header, not from the row count, so every index
                // from 0 to NoLineDia-1 exists even when some have no row.
                m_LineChart = new LINECHART[m_DiaHeader.NoLineDia];
                for (int i = 0; i < m_DiaHeader.NoLineDia; i++)
                {
                    // The project name is quoted and escaped for DataTable.Select, and DiaNo is
                    // compared as a number. For project X and index 2 the filter is ProjectName =
                    // 'X' AND DiaNo = 2.
                    string szWhere = "ProjectName = '" + EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " + i.ToString();
                    DataRow[] x = dt.Select(szWhere);
                    // When no row matches, the slot keeps the array's default value and no fields
                    // are set. When several rows match, only the first is used.
                    if (x.Length > 0)
                    {
                        m_LineChart[i] = new LINECHART();
                        dr = x[0];
                        m_LineChart[i].szName = DBUTILS.GetDbValue("", "ProjectName", dr);
                        m_LineChart[i].Refresh = DBUTILS.GetDbValue((int)1000, "Refresh", dr);
                        m_LineChart[i].DisplayIntv = DBUTILS.GetDbValue((int)10000, "DisplayIntv", dr);
                        m_LineChart[i].DiagramMode = DBUTILS.GetDbValue((short)0, "DiagramMode", dr);
                        m_LineChart[i].HisGroup = DBUTILS.GetDbValue("", "HisGroup", dr);
                        m_LineChart[i].xItem = DBUTILS.GetDbValue("", "xItem", dr);
                        m_LineChart[i].ChartBackColor = ColorFromStoredName(DBUTILS.GetDbValue("", "ChartBackColor", dr));
                        // Enum.Parse reverses the ToString names written by
                        // WriteLineChartConfiguration. A name it does not recognise throws, and
                        // that ends the whole read in the catch block.
                        m_LineChart[i].ChartBorder = (BorderStyle)Enum.Parse(typeof(BorderStyle), DBUTILS.GetDbValue("", "ChartBorder", dr));
                        m_LineChart[i].PlotBackcolor = ColorFromStoredName(DBUTILS.GetDbValue("", "PlotBackcolor", dr));
                        m_LineChart[i].FontName = DBUTILS.GetDbValue("", "FontName", dr);
                        m_LineChart[i].FontSize = DBUTILS.GetDbValue((float)8.25, "FontSize", dr);
                        m_LineChart[i].FontUnit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), DBUTILS.GetDbValue("", "FontUnit", dr));
                        m_LineChart[i].GdiCharset = DBUTILS.GetDbValue((byte)0, "GdiCharset", dr);
                        m_LineChart[i].GdiVerticalFont = (bool)dr["GdiVerticalFont"];
                        m_LineChart[i].Bold = DBUTILS.GetDbValue(false, "Bold", dr);
                        m_LineChart[i].Italic = DBUTILS.GetDbValue(false, "Italic", dr);
                        m_LineChart[i].Strikeout = DBUTILS.GetDbValue(false, "Strikeout", dr);
                        m_LineChart[i].Underline = DBUTILS.GetDbValue(false, "Underline", dr);
                        m_LineChart[i].FooterVisible = DBUTILS.GetDbValue(false, "FooterVisible", dr);
                        m_LineChart[i].FooterPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), DBUTILS.GetDbValue("", "FooterPosition", dr));
                        m_LineChart[i].Footertext = DBUTILS.GetDbValue("", "Footertext", dr);
                        m_LineChart[i].HeaderVisible = DBUTILS.GetDbValue(false, "HeaderVisible", dr);
                        m_LineChart[i].HeaderPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), DBUTILS.GetDbValue("", "HeaderPosition", dr));
                        m_LineChart[i].Headertext = DBUTILS.GetDbValue("", "Headertext", dr);
                        m_LineChart[i].LegendVisible = DBUTILS.GetDbValue(true, "LegendVisible", dr);
                        m_LineChart[i].LegendPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), DBUTILS.GetDbValue("", "LegendPosition", dr));
                        m_LineChart[i].LoLoAlarmZoneVisible = DBUTILS.GetDbValue(false, "LoLoAlarmZoneVisible", dr);
                        m_LineChart[i].LoLoAlarmZoneColor = ColorFromStoredName(DBUTILS.GetDbValue("", "LoLoAlarmZoneColor", dr));
                        m_LineChart[i].LoLoAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), DBUTILS.GetDbValue("", "LoLoAlarmZoneShape", dr));
                        m_LineChart[i].LoLoAlarmZoneSource = (C1.Win.C1Chart.PolygonSourceEnum)Enum.Parse(typeof(C1.Win.C1Chart.PolygonSourceEnum), DBUTILS.GetDbValue("", "LoLoAlarmZoneSource", dr));
                        m_LineChart[i].LoLoAlarmZoneLineIndex = DBUTILS.GetDbValue((int)0, "LoLoAlarmZoneLineIndex", dr);
                        m_LineChart[i].LoLoAlarmZonePolygonFile = DBUTILS.GetDbValue("", "LoLoAlarmZonePolygonFile", dr);
                        m_LineChart[i].LoAlarmZoneVisible = DBUTILS.GetDbValue(false, "LoAlarmZoneVisible", dr);
                        m_LineChart[i].LoAlarmZoneColor = ColorFromStoredName(DBUTILS.GetDbValue("", "LoAlarmZoneColor", dr));
                        m_LineChart[i].LoAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), DBUTILS.GetDbValue("", "LoAlarmZoneShape", dr));
                        m_LineChart[i].LoAlarmZoneSource = (C1.Win.C1Chart.PolygonSourceEnum)Enum.Parse(typeof(C1.Win.C1Chart.PolygonSourceEnum), DBUTILS.GetDbValue("", "LoAlarmZoneSource", dr));
                        m_LineChart[i].LoAlarmZoneLineIndex = DBUTILS.GetDbValue((int)0, "LoAlarmZoneLineIndex", dr);
                        m_LineChart[i].LoAlarmZonePolygonFile = DBUTILS.GetDbValue("", "LoAlarmZonePolygonFile", dr);
                        m_LineChart[i].HiAlarmZoneVisible = DBUTILS.GetDbValue(false, "HiAlarmZoneVisible", dr);
                        m_LineChart[i].HiAlarmZoneColor = ColorFromStoredName((string)dr["HiAlarmZoneColor"]);
                        m_LineChart[i].HiAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), DBUTILS.GetDbValue("", "HiAlarmZoneShape", dr));
                        m_LineChart[i].HiAlarmZoneSource = (C1.Win.C1Chart.PolygonSourceEnum)Enum.Parse(typeof(C1.Win.C1Chart.PolygonSourceEnum), DBUTILS.GetDbValue("", "HiAlarmZoneSource", dr));
                        m_LineChart[i].HiAlarmZoneLineIndex = DBUTILS.GetDbValue((int)0, "HiAlarmZoneLineIndex", dr);
                        m_LineChart[i].HiAlarmZonePolygonFile = DBUTILS.GetDbValue("", "HiAlarmZonePolygonFile", dr);
                        m_LineChart[i].HiHiAlarmZoneVisible = DBUTILS.GetDbValue(false, "HiHiAlarmZoneVisible", dr);
                        m_LineChart[i].HiHiAlarmZoneColor = ColorFromStoredName(DBUTILS.GetDbValue("", "HiHiAlarmZoneColor", dr));
                        m_LineChart[i].HiHiAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), DBUTILS.GetDbValue("", "HiHiAlarmZoneShape", dr));
                        m_LineChart[i].HiHiAlarmZoneSource = (C1.Win.C1Chart.PolygonSourceEnum)Enum.Parse(typeof(C1.Win.C1Chart.PolygonSourceEnum), DBUTILS.GetDbValue("", "HiHiAlarmZoneSource", dr));
                        m_LineChart[i].HiHiAlarmZoneLineIndex = DBUTILS.GetDbValue((int)0, "HiHiAlarmZoneLineIndex", dr);
                        m_LineChart[i].HiHiAlarmZonePolygonFile = DBUTILS.GetDbValue("", "HiHiAlarmZonePolygonFile", dr);
                        m_LineChart[i].HoleIfError = DBUTILS.GetDbValue(true, "HoleIfError", dr);
                        m_LineChart[i].Left = DBUTILS.GetDbValue(0, "Left", dr);
                        m_LineChart[i].Top = DBUTILS.GetDbValue(0, "Top", dr);
                        m_LineChart[i].Height = DBUTILS.GetDbValue(0, "Height", dr);
                        m_LineChart[i].Width = DBUTILS.GetDbValue(0, "Width", dr);
                        // The stored window state text is turned into a FormWindowState by
                        // GetStateFromString, which only looks for Max or Min in it.
                        m_LineChart[i].WindowState = GetStateFromString(DBUTILS.GetDbValue("Normal", "WindowState", dr));
                    }
                }
                // Second pass over the line entries. It runs after all charts exist, because it
                // stores into m_LineChart[i] for every index.
                dt = m_Dia.Tables["SingleLine"];
                for (int i = 0; i < m_DiaHeader.NoLineDia; i++)
                {

                    // Group 0 and group 1 are selected separately, so each group's array is sized
                    // and filled on its own.
                    string szWhere = "ProjectName = '" +
                                    EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " +
                                    i.ToString() + " AND Group = 0";

                    DataRow[] x = dt.Select(szWhere);
                    if (x != null && x.Length > 0)
                    {
                        // The group array is sized by the number of matching rows and is only
                        // replaced when at least one row matches.
                        m_LineChart[i].LinesGrp0 = new SINGLELINE[x.Length];
                    }
                    for (int ii = 0; ii < x.Length; ii++)
                    {
                        dr = x[ii];
                        int iLineNo = Convert.ToInt32(dr["LineNo"]);
                        // A row is placed at its stored LineNo, not at its position in the Select
                        // result, so the original line order is restored. LineNo values outside
                        // the array are skipped. For example, rows with LineNo 0, 1 and 5 make a
                        // three-slot array where slot 2 is never set and the row with LineNo 5 is
                        // dropped.
                        if (iLineNo >= 0 && iLineNo < m_LineChart[i].LinesGrp0.Length)
                        {
                            m_LineChart[i].LinesGrp0[iLineNo] = new SINGLELINE();
                            m_LineChart[i].LinesGrp0[iLineNo].ItemID = DBUTILS.GetDbValue("", "ItemID", dr);
                            m_LineChart[i].LinesGrp0[iLineNo].LineColor = ColorFromStoredName(DBUTILS.GetDbValue("", "LineColor", dr));
                            m_LineChart[i].LinesGrp0[iLineNo].LinePattern = (C1.Win.C1Chart.LinePatternEnum)Enum.Parse(typeof(C1.Win.C1Chart.LinePatternEnum), DBUTILS.GetDbValue("", "LinePattern", dr));
                            m_LineChart[i].LinesGrp0[iLineNo].LineThickness = DBUTILS.GetDbValue((int)0, "LineThickness", dr);
                            m_LineChart[i].LinesGrp0[iLineNo].SymbolColor = ColorFromStoredName(DBUTILS.GetDbValue("", "SymbolColor", dr));
                            m_LineChart[i].LinesGrp0[iLineNo].SymbolShape = (C1.Win.C1Chart.SymbolShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.SymbolShapeEnum), DBUTILS.GetDbValue("", "SymbolShape", dr));
                            m_LineChart[i].LinesGrp0[iLineNo].SymbolSize = DBUTILS.GetDbValue((int)0, "SymbolSize", dr);
                            m_LineChart[i].LinesGrp0[iLineNo].SymbolOutline = DBUTILS.GetDbValue((bool)false, "SymbolOutline", dr);
                        }
                    }
                    // Same steps for group 1, reusing x and dr from the group 0 pass.
                    szWhere = "ProjectName = '" +
                                   EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " +
                                   i.ToString() + " AND Group = 1";

                             x = dt.Select(szWhere);
                    if (x != null && x.Length > 0)
                    {
                        m_LineChart[i].LinesGrp1 = new SINGLELINE[x.Length];
                    }
                    for (int ii = 0; ii < x.Length; ii++)
                    {
                        dr = x[ii];
                        int iLineNo = Convert.ToInt32(dr["LineNo"]);
                        if (iLineNo >= 0 && iLineNo < m_LineChart[i].LinesGrp1.Length)
                        {
                            m_LineChart[i].LinesGrp1[iLineNo] = new SINGLELINE();
                            m_LineChart[i].LinesGrp1[iLineNo].ItemID = DBUTILS.GetDbValue("", "ItemID", dr);
                            m_LineChart[i].LinesGrp1[iLineNo].LineColor = ColorFromStoredName(DBUTILS.GetDbValue("", "LineColor", dr));
                            m_LineChart[i].LinesGrp1[iLineNo].LinePattern = (C1.Win.C1Chart.LinePatternEnum)Enum.Parse(typeof(C1.Win.C1Chart.LinePatternEnum), DBUTILS.GetDbValue("", "LinePattern", dr));
                            m_LineChart[i].LinesGrp1[iLineNo].LineThickness = DBUTILS.GetDbValue((int)0, "LineThickness", dr);
                            m_LineChart[i].LinesGrp1[iLineNo].SymbolColor =ColorFromStoredName( DBUTILS.GetDbValue("", "SymbolColor", dr));
                            m_LineChart[i].LinesGrp1[iLineNo].SymbolShape = (C1.Win.C1Chart.SymbolShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.SymbolShapeEnum), DBUTILS.GetDbValue("", "SymbolShape", dr));
                            m_LineChart[i].LinesGrp1[iLineNo].SymbolSize = DBUTILS.GetDbValue((int)0, "SymbolSize", dr);
                            m_LineChart[i].LinesGrp1[iLineNo].SymbolOutline = DBUTILS.GetDbValue((bool)false, "SymbolOutline", dr);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds m_BarChart from the BarChart and Bar tables in the same two-pass way as the
        /// line charts. Here every index gets a new BARCHART even when no row matches it.
        /// </summary>
        private bool ReadBarChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["BarChart"];
                DataRow dr = null;
                // As with line charts, the header's NoBarDia fixes the number of diagrams read,
                // whatever rows exist.
                m_BarChart = new BARCHART[m_DiaHeader.NoBarDia];
                int i;
                for (i = 0; i < m_DiaHeader.NoBarDia; i++)
                {
                    // Each slot is created before the lookup, so a diagram missing from the file
                    // still exists with default settings.
                    m_BarChart[i] = new BARCHART();

                    string szWhere = "ProjectName = '" + EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " + i.ToString();
                    DataRow[] x = dt.Select(szWhere);
                    if (x.Length > 0)
                    {
                        dr = x[0];
                        m_BarChart[i].szName = DBUTILS.GetDbValue("", "ProjectName", dr);
                        m_BarChart[i].Refresh = DBUTILS.GetDbValue((int)1000, "Refresh", dr);
                        m_BarChart[i].ChartBackColor = ColorFromStoredName(DBUTILS.GetDbValue("", "ChartBackColor", dr));
                        m_BarChart[i].ChartBorder = (BorderStyle)Enum.Parse(typeof(BorderStyle), DBUTILS.GetDbValue("", "ChartBorder", dr));
                        m_BarChart[i].PlotBackcolor = ColorFromStoredName(DBUTILS.GetDbValue("", "PlotBackcolor", dr));
                        m_BarChart[i].FontName = DBUTILS.GetDbValue("", "FontName", dr);
                        m_BarChart[i].FontSize = DBUTILS.GetDbValue((float)0, "FontSize", dr);
                        m_BarChart[i].FontUnit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), DBUTILS.GetDbValue("", "FontUnit", dr));
                        m_BarChart[i].GdiCharset = DBUTILS.GetDbValue((byte)0, "GdiCharset", dr);
                        m_BarChart[i].GdiVerticalFont = DBUTILS.GetDbValue((bool)false, "GdiVerticalFont", dr);
                        m_BarChart[i].Bold = DBUTILS.GetDbValue((bool)false, "Bold", dr);
                        m_BarChart[i].Italic = DBUTILS.GetDbValue((bool)false, "Italic", dr);
                        m_BarChart[i].Strikeout = DBUTILS.GetDbValue((bool)false, "Strikeout", dr);
                        m_BarChart[i].Underline = DBUTILS.GetDbValue((bool)false, "Underline", dr);
                        m_BarChart[i].Left = DBUTILS.GetDbValue(0, "Left", dr);
                        m_BarChart[i].Top = DBUTILS.GetDbValue(0, "Top", dr);
                        m_BarChart[i].Height = DBUTILS.GetDbValue(0, "Height", dr);
                        m_BarChart[i].Width = DBUTILS.GetDbValue(0, "Width", dr);
                        m_BarChart[i].WindowState = GetStateFromString(DBUTILS.GetDbValue("Normal", "WindowState", dr));
                    }
                }
                // Bars are read after all charts exist, because each pass below stores into
                // m_BarChart[i].Bars.
                dt = m_Dia.Tables["Bar"];
                for (i = 0; i < m_DiaHeader.NoBarDia; i++)
                {

                    string szWhere = "ProjectName = '" + EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " + i.ToString();
                    DataRow[] x = dt.Select(szWhere);
                    if (x != null && x.Length > 0)
                    {
                        // The Bars array gets one slot per matching row and is only replaced when
                        // at least one row matches.
                        m_BarChart[i].Bars = new BAR[x.Length];
                    }
                    for (int ii = 0; ii < x.Length; ii++)
                    {
                        dr = x[ii];
                        // Each bar is placed by its stored BarNo, so bars come back in the order
                        // they were written whatever order Select returns. A BarNo outside the
                        // array is skipped.
                        int iBarNo = Convert.ToInt32(dr["BarNo"]);
                        if (iBarNo >= 0 && iBarNo < m_BarChart[i].Bars.Length)
                        {
                            m_BarChart[i].Bars[iBarNo] = new BAR();
                            m_BarChart[i].Bars[iBarNo].ItemID = (string)dr["ItemID"];
                            m_BarChart[i].Bars[iBarNo].StandardColor = ColorFromStoredName(DBUTILS.GetDbValue("", "StandardColor", dr));
                            m_BarChart[i].Bars[iBarNo].ErrorColor = ColorFromStoredName(DBUTILS.GetDbValue("", "ErrorColor", dr));
                            m_BarChart[i].Bars[iBarNo].LoLoAlarmColor = ColorFromStoredName(DBUTILS.GetDbValue("", "LoLoAlarmColor", dr));
                            m_BarChart[i].Bars[iBarNo].LoAlarmColor = ColorFromStoredName(DBUTILS.GetDbValue("", "LoAlarmColor", dr));
                            m_BarChart[i].Bars[iBarNo].HiAlarmColor = ColorFromStoredName(DBUTILS.GetDbValue("", "HiAlarmColor", dr));
                            m_BarChart[i].Bars[iBarNo].HiHiAlarmColor = ColorFromStoredName(DBUTILS.GetDbValue("", "HiHiAlarmColor", dr));
                            m_BarChart[i].Bars[iBarNo].FooterVisible = DBUTILS.GetDbValue((bool)true, "FooterVisible", dr);
                            m_BarChart[i].Bars[iBarNo].FooterPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), DBUTILS.GetDbValue("", "FooterPosition", dr));
                            m_BarChart[i].Bars[iBarNo].Footertext = DBUTILS.GetDbValue("", "Footertext", dr);
                            m_BarChart[i].Bars[iBarNo].HeaderVisible = DBUTILS.GetDbValue((bool)true, "HeaderVisible", dr);
                            m_BarChart[i].Bars[iBarNo].HeaderPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), DBUTILS.GetDbValue("", "HeaderPosition", dr));
                            m_BarChart[i].Bars[iBarNo].Headertext = DBUTILS.GetDbValue("", "Headertext", dr);
                            m_BarChart[i].Bars[iBarNo].LegendVisible = DBUTILS.GetDbValue((bool)false, "LegendVisible", dr);
                            m_BarChart[i].Bars[iBarNo].LegendPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), DBUTILS.GetDbValue("", "LegendPosition", dr));
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds m_Tables from TableDia, where each row holds one item of a table diagram. The
        /// rows of one diagram are folded into a single TABLE whose ItemID array is indexed by
        /// ItemNo.
        /// </summary>
        private bool ReadTableChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["TableDia"];
                DataRow dr = null;
                // NoTableDia fixes the number of table diagrams. A diagram without rows becomes a
                // new TABLE with no item IDs assigned.
                m_Tables = new TABLE[m_DiaHeader.NoTableDia];
                int i;
                string szWhere;
                DataRow[] x;
                int ii, iNo;
                for (i = 0; i < m_DiaHeader.NoTableDia; i++)
                {

                    szWhere = "ProjectName = '" + EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " + i.ToString();
                    x = dt.Select(szWhere);
                    // The TABLE is created before the row check, so every index holds an object
                    // after the loop.
                    m_Tables[i] = new TABLE();
                    if (x.Length > 0)
                    {
                        // The ItemID array has one slot per matching row. For rows with ItemNo 0
                        // and 1 that gives a two-slot array filled by ItemNo.
                        m_Tables[i].ItemID = new string[x.Length];
                        for (ii = 0; ii < x.Length; ii++)
                        {
                            dr = x[ii];
                            // ItemNo decides the slot, so items come back in write order. A value
                            // outside the array is skipped for both the item and the chart-level
                            // fields.
                            iNo = DBUTILS.GetDbValue(0, "ItemNo", dr);
                            if (iNo >= 0 && iNo < m_Tables[i].ItemID.Length)
                            {
                                dr = x[ii];
                                // The chart-level fields are copied again from every in-range row,
                                // so the last such row decides them. Rows written by
                                // WriteTableChartConfiguration all carry the same values for a
                                // diagram, so the result does not change.
                                m_Tables[i].szName = DBUTILS.GetDbValue("", "ProjectName", dr);
                                m_Tables[i].Refresh = DBUTILS.GetDbValue((int)1000, "Refresh", dr);
                                m_Tables[i].ItemID[iNo] = DBUTILS.GetDbValue("", "ItemID", dr);
                                m_Tables[i].Left = DBUTILS.GetDbValue(0, "Left", dr);
                                m_Tables[i].Top = DBUTILS.GetDbValue(0, "Top", dr);
                                m_Tables[i].Height = DBUTILS.GetDbValue(0, "Height", dr);
                                m_Tables[i].Width = DBUTILS.GetDbValue(0, "Width", dr);
                                m_Tables[i].WindowState = GetStateFromString(DBUTILS.GetDbValue("Normal", "WindowState", dr));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds m_Process from ProcessDia, creating one PROCESS per index up to NoProcessDia
        /// and filling it from the rows that match the project name and diagram index.
        /// </summary>
        private bool ReadProcessChartConfiguration()
        {
            try
            {
                if (m_Dia == null)
                {
                    return false;
                }
                DataTable dt = m_Dia.Tables["ProcessDia"];
                DataRow dr = null;
                // The array size comes from the header. An index without rows keeps a new PROCESS
                // with no fields set.
                m_Process = new PROCESS[m_DiaHeader.NoProcessDia];
                int i;
                string szWhere;
                DataRow[] x;
                int ii;
                for (i = 0; i < m_DiaHeader.NoProcessDia; i++)
                {

                    szWhere = "ProjectName = '" + EscapeFilterValue(m_DiaHeader.szName) + "' AND DiaNo = " + i.ToString();
                    x = dt.Select(szWhere);
                    m_Process[i] = new PROCESS();
                    if (x.Length > 0)
                    {
                        // Each matching row overwrites the same object, so when several rows share
                        // a DiaNo the last one in Select order decides the values.
                        for (ii = 0; ii < x.Length; ii++)
                        {
                            dr = x[ii];
                            m_Process[i].szName = DBUTILS.GetDbValue("", "ProjectName", dr);
                            m_Process[i].FileName = DBUTILS.GetDbValue("", "FileName", dr);
                            m_Process[i].Left = DBUTILS.GetDbValue(0, "Left", dr);
                            m_Process[i].Top = DBUTILS.GetDbValue(0, "Top", dr);
                            m_Process[i].Height = DBUTILS.GetDbValue(0, "Height", dr);
                            m_Process[i].Width = DBUTILS.GetDbValue(0, "Width", dr);
                            m_Process[i].WindowState = GetStateFromString(DBUTILS.GetDbValue("Normal", "WindowState", dr));
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
#endregion

        /// <summary>
        /// Prepares a string for a quoted literal in a DataTable.Select filter. A null input gives
        /// null, which the concatenation in the callers turns into an empty literal.
        /// </summary>
        private static string EscapeFilterValue(string szValue)
        {
            if (szValue == null)
            {
                return null;
            }
            // Select ends a literal at the first single quote, so each quote is doubled. For
            // example, Plant's A becomes Plant''s A and the filter reads ProjectName = 'Plant''s
            // A'.
            return szValue.Replace("'", "''");
        }

        /// <summary>
        /// Turns a stored colour name back into a Color. A name that is not a known colour but
        /// holds an ARGB hex value, as Color.Name gives for custom colours, is read as that value.
        /// </summary>
        private static Color ColorFromStoredName(string szName)
        {
            // Color.FromName returns the known colour for names such as Red. For any other name it
            // returns a colour that is not a known colour, which the test below then checks.
            Color c = Color.FromName(szName);
            int iArgb;
            // The hex parse uses the invariant culture, and HexNumber reads an eight-digit value
            // as a 32-bit two's complement int. For example, ff102030 gives alpha 255, red 0x10,
            // green 0x20 and blue 0x30, which reverses the Name that custom colours were stored
            // with. A name that is neither known nor hex is returned as FromName built it.
            if (!c.IsKnownColor && int.TryParse(szName, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iArgb))
            {
                return Color.FromArgb(iArgb);
            }
            return c;
        }

        /// <summary>
        /// Maps stored window state text back to FormWindowState. Null or empty text and anything
        /// unrecognised give Normal.
        /// </summary>
        private FormWindowState GetStateFromString(string szState)
        {
            if (String.IsNullOrEmpty(szState))
            {
                return FormWindowState.Normal;
            }
            // Max is tested before Min, and both are plain substring tests, so Maximized gives
            // Maximized, Minimized gives Minimized, and Normal matches neither and falls through
            // to Normal.
            if (szState.IndexOf("Max") != -1)
            {
                return FormWindowState.Maximized;
            }
            // A text containing both Max and Min has already returned Maximized above, so this
            // test only sees texts without Max.
            if (szState.IndexOf("Min") != -1)
            {
                return FormWindowState.Minimized;
            }
            return FormWindowState.Normal;
        }
    }
}
