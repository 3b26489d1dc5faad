/*
 * Takes OPC DA data-change callbacks and turns each item value into visible updates on the process
 * diagram. OnDataChanged moves the work onto the UI thread, then passes each value to
 * CheckValuesForDisplaying, which walks the shared figures collection and branches on each
 * figure's type. Simple shapes, lines, bars and buttons get new colour, text and value. Line
 * charts (ZedGraph or C1) get points appended with the X axis scrolling forward, and grids get
 * formatted cells styled by OPC limit bits. GetColor holds the shared colour rule, and
 * m_Subscription, m_LastValueUpdateTime, CheckTimer and m_bDoRead are form state these methods
 * read or set.
 */
using System;
using System.Runtime;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

using Opc;
using Opc.Da;
using Convert = System.Convert;
using TordeVel;
using GALMEVIA;
using C1.Win.C1Chart;
using NorlaRel;
using ZedGraph;

namespace GALMEVIA
{
    internal partial class ProcessDiagramForm : System.Windows.Forms.Form
    {
        #region Private Methods
        
        /// <summary>
        /// Returns the index of the first element whose ItemName equals Itemname exactly, using
        /// ordinal, case-sensitive string equality. Returns -1 when nothing matches, including for
        /// an empty array. A null array throws NullReferenceException when Length is read.
        /// </summary>
        private int GetPropertyListIndex(Opc.Da.Item[] items, String Itemname)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // Each Opc.Da.Item is read through its Opc.ItemIdentifier base to get ItemName. A
                // null element throws here rather than being skipped.
                if (((Opc.ItemIdentifier)items[i]).ItemName == Itemname)
                    return i;
            }

            // -1 is the not-found sentinel, so callers must check for it before indexing.
            return -1;
        }

        /// <summary>
        /// Resolves the item name for a PID through NICEUTILS.GetItemname against m_PIDs. It
        /// returns the configured name confItemName only when that lookup gives null or an empty
        /// string.
        /// </summary>
        private string GetItemName(int uiPid, string confItemName) {
            
            string ItemName = confItemName; 
            ItemName = NICEUTILS.GetItemname(uiPid, m_PIDs);
            // Fallback rule: an empty lookup result counts as "not found", the same as null.
            if (String.IsNullOrEmpty(ItemName))
            {
                ItemName = confItemName;
            }
            
            return ItemName;
        }

        #endregion
        
        #region CallBack Methods For Opc Da
        
        /// <summary>
        /// OPC subscription callback, which may arrive on a non-UI thread. It re-enters itself on
        /// the form's thread and then hands every value that has a client handle to
        /// CheckValuesForDisplaying.
        /// </summary>
        private void OnDataChanged(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
        {
            // Controls and charts may only be touched on the thread that created the form, so a
            // call from any other thread is re-posted.
            if (this.InvokeRequired)
            {
                DataChangedEventHandler d = new DataChangedEventHandler(OnDataChanged);
                // BeginInvoke queues the call and returns at once, so the OPC callback thread is
                // not blocked while the diagram redraws. The same values array is handed over.
                this.BeginInvoke(d, new object[] { subscriptionHandle, requestHandle, values });
                return;
            }

            try
            {
                // The queued call can run after m_Subscription has been cleared. In that case the
                // values are dropped without any display update.
                if (m_Subscription == null)
                    return;

                // A callback carrying no values does not touch the figures. It enables CheckTimer
                // and sets m_bDoRead, leaving the follow-up to that timer's handler.
                if (values == null || values.Length == 0)
                {
                    CheckTimer.Enabled = true;
                    m_bDoRead = true;
                    return;
                }
                foreach (ItemValueResult value in values)
                {
                    // Results without a ClientHandle are skipped and never reach the figures.
                    if (value.ClientHandle != null) {
                        CheckValuesForDisplaying(value);
                    }
                    
                }
            }
            catch (Exception E)
            {
                // Exceptions are logged at level 1 with the NI-PG4 tag and swallowed, so one bad
                // callback does not end the subscription's event flow.
                DebugInfo.AddMessageToLogFile((short)1, "(NI-PG4) Exception: " + E.Message);
            }
        }

        #endregion 

        #region Timer Functions

        /// <summary>
        /// Applies one item value to every figure in figures. Each is-test picks the branch for
        /// that figure type, and the first test that succeeds wins, so a figure is handled by at
        /// most one branch. Shapes and buttons are updated only when GetNewOutput returns true.
        /// Lines and bars match on ItemParam.Itemname, and charts and tables delegate to helpers
        /// that match by label or cell user data.
        /// </summary>
        private void CheckValuesForDisplaying(ItemValueResult value)
        {
            // This Graphics object is used to repaint changed lines directly on Panel2. It is
            // disposed in the finally block, even when a branch throws.
            Graphics graph = this.splitContainer1.Panel2.CreateGraphics();
            Rectangle visibleClientRectangle = this.splitContainer1.Panel2.ClientRectangle;
            Color newColor = Color.Green;
            // In WinForms, AutoScrollPosition is zero or negative once the panel is scrolled.
            // Translating by it moves regions from diagram to client coordinates. Example:
            // scrolled 100 px down gives Y = -100, so a figure at y 250 is invalidated at y 150.
            Size scrolledOffset = new Size(this.splitContainer1.Panel2.AutoScrollPosition);

            try
            {
                // Stamps the arrival time for this item's Key with HighResClock.UtcNow in
                // m_LastValueUpdateTime.
                if (value != null)
                    m_LastValueUpdateTime[value.Key] = HighResClock.UtcNow;

                foreach (object figure in figures)
                {
                    if (figure is NorlaRel.Line)
                    {
                        NorlaRel.Line iLine = figure as NorlaRel.Line;
                        // A line only reacts to its own item, matched by exact name equality.
                        if (iLine.ItemParam.Itemname == value.ItemName)
                        {

                            // The stored value is updated on every matching update. The line is
                            // repainted only when GetColor gives a different colour, and it is
                            // drawn straight onto the panel instead of going through invalidation.
                            newColor = GetColor(value, iLine.ItemParam);
                            iLine.ItemParam.Value = value.Value;
                            if (newColor != iLine.Color)
                            {
                                iLine.Color = newColor;
                                iLine.Paint(graph, visibleClientRectangle, scrolledOffset, 1024, 1024, PaintMode.Standard);
                            }
                        }

                    }
                    else if (figure is Circle)
                    {
                        Circle circle = figure as Circle;
                        String textOutput = circle.Text;
                        Color textColor = circle.Color;
                        // GetNewOutput receives the current text and colour by ref. Only when it
                        // returns true are the new text, colour and value written back and the
                        // figure's area invalidated; otherwise the circle keeps its previous
                        // value.
                        if (GetNewOutput(value, circle.ItemParam, ref textOutput, ref textColor))
                        {
                            circle.ItemParam.Value = value.Value;
                            circle.Text = textOutput;
                            circle.Color = textColor;

                            Region invalidationRegion = circle.DrawRegion;

                            // correction within AutoScroll arrea
                            invalidationRegion.Translate(scrolledOffset.Width, scrolledOffset.Height);
                            // Invalidate only marks the area dirty. The actual repaint happens at
                            // the pictureBox1.Update call after the loop.
                            this.pictureBox1.Invalidate(invalidationRegion);
                        }
                    }
                    else if (figure is Square)
                    {
                        // Same flow as the circle branch: commit only when GetNewOutput reports a
                        // change, then invalidate the scroll-corrected region.
                        Square square = figure as Square;
                        String textOutput = square.Text;
                        Color textColor = square.Color;
                        if (GetNewOutput(value, square.ItemParam, ref textOutput, ref textColor))
                        {
                            square.Color = textColor;
                            square.Text = textOutput;
                            square.ItemParam.Value = value.Value;

                            Region invalidationRegion = square.DrawRegion;

                            // correction within AutoScroll arrea
                            invalidationRegion.Translate(scrolledOffset.Width, scrolledOffset.Height);
                            this.pictureBox1.Invalidate(invalidationRegion);
                        }
                    }
                    else if (figure is Triangle)
                    {
                        // Same flow as the circle branch, applied to a triangle.
                        Triangle triangle = figure as Triangle;
                        String textOutput = triangle.Text;
                        Color textColor = triangle.Color;
                        if (GetNewOutput(value, triangle.ItemParam, ref textOutput, ref textColor))
                        {
                            triangle.Color = textColor;
                            triangle.Text = textOutput;
                            triangle.ItemParam.Value = value.Value;

                            Region invalidationRegion = triangle.DrawRegion;

                            // correction within AutoScroll arrea
                            invalidationRegion.Translate(scrolledOffset.Width, scrolledOffset.Height);
                            this.pictureBox1.Invalidate(invalidationRegion);
                        }
                    }
                    else if (figure is Textout)
                    {
                        // Text figures carry their colour in TxtColor rather than Color. That is
                        // the value passed to GetNewOutput and written back.
                        Textout textout = figure as Textout;
                        String textOutput = textout.Text;
                        Color textColor = textout.TxtColor;
                        if (GetNewOutput(value, textout.ItemParam, ref textOutput, ref textColor))
                        {
                            textout.TxtColor = textColor;
                            textout.Text = textOutput;
                            textout.ItemParam.Value = value.Value;

                            Region invalidationRegion = textout.DrawRegion;

                            // correction within AutoScroll arrea
                            invalidationRegion.Translate(scrolledOffset.Width, scrolledOffset.Height);
                            this.pictureBox1.Invalidate(invalidationRegion);
                        }
                    }
                    else if (figure is BarDiaClass)
                    {
                        // A bar takes its colour, stored value and bar value from every matching
                        // update. Header and footer text change only when ShowValue is set.
                        NorlaRel.BarDiaClass bardia = figure as BarDiaClass;
                        if (bardia.ItemParam.Itemname == value.ItemName)
                        {

                            newColor = GetColor(value, bardia.ItemParam);
                            bardia.ItemParam.Value = value.Value;
                            bardia.BarColor = newColor;
                            bardia.Value = value.Value;

                            if (bardia.ItemParam.ShowValue == true)
                            {
                                // The unit stays empty unless ShowUnit is set. The footer still
                                // gets the trailing space in that case.
                                String unit = "";
                                if (bardia.ItemParam.ShowUnit == true)
                                    unit = bardia.ItemParam.Unit;

                                // Header and footer are made visible on every update. When
                                // HEADEROUTPUT is None, the header stays visible but keeps
                                // whatever text it had.
                                bardia.FooterVisible = true;
                                bardia.HeaderVisible = true;

                                if (bardia.HEADEROUTPUT != HeaderOutPut.None)
                                {
                                    // Time gives the long time string and Date the short date
                                    // string. DateTime and any other non-None setting give the
                                    // full timestamp string, all in the current culture.
                                    if (bardia.HEADEROUTPUT == HeaderOutPut.DateTime)
                                        bardia.Header = value.Timestamp.ToString();
                                    else if (bardia.HEADEROUTPUT == HeaderOutPut.Time)
                                        bardia.Header = value.Timestamp.ToLongTimeString();
                                    else if (bardia.HEADEROUTPUT == HeaderOutPut.Date)
                                        bardia.Header = value.Timestamp.ToShortDateString();
                                    else
                                        bardia.Header = value.Timestamp.ToString();
                                }
                                
                                // Only double and float values use fixed-point formatting with
                                // NoDecimals digits. Example: 3.14159 with NoDecimals 2 gives
                                // "3.14". Every other type uses its own ToString.
                                if (value.Value.GetType() == typeof(double) || value.Value.GetType() == typeof(float))
                                {
                                    double wert = Convert.ToDouble(value.Value);
                                    // A freshly constructed NumberFormatInfo has invariant
                                    // settings, so the decimal separator is "." whatever the
                                    // machine culture is.
                                    System.Globalization.NumberFormatInfo fi = new System.Globalization.NumberFormatInfo();
                                    // NumberDecimalDigits accepts only 0 to 99. Anything outside
                                    // that range throws ArgumentOutOfRangeException, which the
                                    // catch below logs.
                                    fi.NumberDecimalDigits = Convert.ToInt32(bardia.ItemParam.NoDecimals);
                                    bardia.Footer = wert.ToString("F", fi) + " " + unit;
                                }
                                else
                                {
                                    bardia.Footer = value.Value.ToString() + " " + unit;
                                }
                            }
                        }
                    }
                    else if (figure is LineDiaClass)
                    {
                        NorlaRel.LineDiaClass linedia = figure as LineDiaClass;
                        // Classic line diagrams feed a C1 chart, handled by
                        // CheckValuesForLineC1Displaying.
                        CheckValuesForLineC1Displaying(value, linedia.LineChart);
                    }
                    else if (figure is LineDia)
                    {
                        NorlaRel.LineDia linedia = figure as LineDia;
                        // This line diagram type feeds a ZedGraph control, handled by
                        // CheckValuesForLinePELRAVELDisplaying.
                        CheckValuesForLinePELRAVELDisplaying(value, linedia.LineChart);
                    }
                    else if (figure is LineDia2His)
                    {
                        NorlaRel.LineDia2His linedia = figure as LineDia2His;
                        // History-backed charts accept live points only after HisReadIsDone.
                        // Values that arrive earlier are not plotted at all.
                        if (linedia.HisReadIsDone) CheckValuesForLineC1Displaying(value, linedia.LineChart);
                    }
                    else if (figure is LineDia1His)
                    {
                        NorlaRel.LineDia1His linedia = figure as LineDia1His;
                        if (linedia.HisReadIsDone) CheckValuesForLinePELRAVELDisplaying(value, linedia.LineChart);
                    }
                    else if (figure is TableDiaClass)
                    {
                        NorlaRel.TableDiaClass tabdia = figure as TableDiaClass;
                        // Overload resolution on the static type sends row-per-item grids to the
                        // TableDiaClass version.
                        CheckValuesForTableDisplaying(value, tabdia);
                    }
                    else if (figure is TableDia1Class)
                    {
                        NorlaRel.TableDia1Class tabdia = figure as TableDia1Class;
                        // Cell-per-item grids go to the TableDia1Class overload.
                        CheckValuesForTableDisplaying(value, tabdia);
                    }
                    else if (figure is ButtonClass)
                    {
                        ButtonClass button = figure as ButtonClass;
                        String textOutput = button.Text;
                        Color textColor = button.ChartColor;
                        // GetNewOutput decides whether the button changes at all and supplies its
                        // chart colour and fallback text.
                        if (GetNewOutput(value, button.ItemParam, ref textOutput, ref textColor))
                        {
                            button.ChartColor = textColor;
                            // With distinct thresholds, the button text follows them. Example:
                            // ValueOn 1 and ValueOff 0 give TextOn at 1 or more, TextOff at 0 or
                            // less, and the GetNewOutput text at 0.5. When the two thresholds are
                            // equal, the GetNewOutput text is always used.
                            if (button.ValueOff != button.ValueOn) {
                                double value2 = Convert.ToDouble(value.Value);
                                if (value2 >= button.ValueOn) {
                                    button.Text = button.TextOn;
                                } else if (value2 <= button.ValueOff) {
                                    button.Text = button.TextOff;
                                } else {
                                    button.Text = textOutput;
                                }
                            } else {                                    
                                button.Text = textOutput;
                            }                                
                            button.ItemParam.Value = value.Value;
                        }
                    }
                }
                // Forces the areas invalidated in this pass to repaint synchronously, once per
                // value instead of once per figure.
                pictureBox1.Update();
            }
            catch (Exception ex)
            {
                // An exception in any branch stops the loop, so later figures miss this value and
                // the Update call is skipped. The message is logged at level 1.
                DebugInfo.AddMessageToLogFile((short)1, "PG: CheckvaluesForDisplaying: " + ex.Message);
            }
            finally
            {
                // Disposes the panel Graphics on both the normal and the exception path.
                graph.Dispose();
            }

        }

        /// <summary>
        /// Row-per-item grid: row 0 is skipped and each later row's UserData holds its item name.
        /// Optional columns appear in the order name, description, value, unit, quality, date, and
        /// col walks past the ones that are shown. Example: with ShowName, ShowValue and
        /// ShowQUALITY set but not description or unit, the value goes to column 1 and the quality
        /// to column 2.
        /// </summary>
        private void CheckValuesForTableDisplaying(ItemValueResult value, TableDiaClass tabDia)
        {
            C1.Win.C1FlexGrid.C1FlexGrid tabel = tabDia.TableChart;
            try
            {
                for (int row = 1; row < tabel.Rows.Count; row++)
                {
                    // The direct cast throws InvalidCastException if a row's UserData is not a
                    // string. A null UserData simply never matches.
                    string itemname = (string)tabel.Rows[row].UserData;
                    // There is no break, so every row bound to the same item name is updated.
                    if (value.ItemName == itemname)
                    {
                        int col = 0;

                        // The name and description columns are counted but never written here.
                        // Only their position matters for the value column.
                        if (tabDia.ItemParam.ShowName) col++;
                        if (tabDia.ItemParam.ShowDESCRIPTION) col++;

                        if (value.ResultID == ResultID.S_OK)
                        {

                            if (tabDia.ItemParam.ShowValue)
                            {
                                if (value.Value.GetType() == typeof(double) || value.Value.GetType() == typeof(float))
                                {
                                    double wert = Convert.ToDouble(value.Value);
                                    System.Globalization.NumberFormatInfo fi = new System.Globalization.NumberFormatInfo();
                                    fi.NumberDecimalDigits = Convert.ToInt32(tabDia.ItemParam.NoDecimals);
                                    tabel[row, col++] = wert.ToString("F", fi);
                                }
                                else
                                {
                                    tabel[row, col++] = value.Value.ToString();
                                }
                            }
                            // The unit column is stepped over without writing, so its content is
                            // left as it is.
                            if (tabDia.ItemParam.ShowUnit) col++;

                            // Quality text is the QualityBits name, then ", " and the limit bits
                            // when they are not none, then ", " and the vendor bits in hex when
                            // they are non-zero. Example: VendorBits 16 appends ", 10".
                            string strQuality = "";
                            if (value.QualitySpecified)
                            {
                                strQuality += value.Quality.QualityBits.ToString();
                                if (value.Quality.LimitBits != limitBits.none)
                                {
                                    strQuality += ", ";
                                    strQuality += value.Quality.LimitBits.ToString();
                                }
                                if (value.Quality.VendorBits != 0)
                                {
                                    strQuality += String.Format(", {0:X}", value.Quality.VendorBits);
                                }
                            }
                            // When QualitySpecified is false, the quality column is still written,
                            // as an empty string.
                            if (tabDia.ItemParam.ShowQUALITY) tabel[row, col++] = strQuality;
                            // The date cell is blanked when the server sent no timestamp.
                            if (tabDia.ItemParam.ShowDATE) tabel[row, col++] = value.TimestampSpecified ? value.Timestamp.ToString() : "";

                            {
                                Opc.Da.Quality q = value.Quality;
                                // Row style follows the same rule as GetColor. A high limit gives
                                // HiHi when vendor bit 16 (0x10) is set and Hi otherwise. A low
                                // limit gives LoLo when vendor bit 32 (0x20) is set and Lo
                                // otherwise. Every other case gives Standard.
                                switch (q.LimitBits)
                                {
                                    case limitBits.high:
                                        if ((value.Quality.VendorBits & 16) == 16)
                                            tabel.Rows[row].Style = tabel.Styles["HiHi"];
                                        else
                                            tabel.Rows[row].Style = tabel.Styles["Hi"];
                                        break;
                                    case limitBits.low:
                                        if ((value.Quality.VendorBits & 32) == 32)
                                            tabel.Rows[row].Style = tabel.Styles["LoLo"];
                                        else
                                            tabel.Rows[row].Style = tabel.Styles["Lo"];
                                        break;
                                    default:
                                        tabel.Rows[row].Style = tabel.Styles["Standard"];
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // For a failed result, the value shows as dashes and the quality
                            // column gets the OPC error text. The date column is left unchanged.
                            if (tabDia.ItemParam.ShowValue) tabel[row, col++] = "-----";
                            if (tabDia.ItemParam.ShowUnit) col++;
                            if (tabDia.ItemParam.ShowQUALITY) tabel[row, col++] = OPCUTILS.GetErrorText(value.ResultID, this.m_Subscription);
                            // The whole row is styled ERROR, and the failure is logged on every
                            // failed update.
                            tabel.Rows[row].Style = tabel.Styles["ERROR"];
                            DebugInfo.AddMessageToLogFile((short)1, value.ItemName + " : " +
                                                                     OPCUTILS.GetErrorText(value.ResultID, this.m_Subscription));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log tag names the init routine even though this runs on every update.
                DebugInfo.AddMessageToLogFile((short)1, "PG: InitCheckForTableDisplaying: " + ex.Message);
            }
        }

        /// <summary>
        /// Cell-per-item grid: each cell's UserData may name an item. The whole grid is scanned, so
        /// every cell bound to this item is updated and styled separately.
        /// </summary>
        private void CheckValuesForTableDisplaying(ItemValueResult value, TableDia1Class tabDia)
        {
            C1.Win.C1FlexGrid.C1FlexGrid tabel = tabDia.TableChart;
            int categoryOffset = 0;
            try
            {
                // When ShowName is set, the first row is reserved and skipped. Example: ShowName
                // true starts the scan at row 1.
                if (tabDia.ItemParam.ShowName) categoryOffset++;

                for (int row = categoryOffset; row < tabel.Rows.Count; row++)
                {
                    for (int col = 0; col < tabel.Cols.Count; col++)
                    {
                        C1.Win.C1FlexGrid.CellRange cell = tabel.GetCellRange(row, col);
                        // As with the row version, a non-string UserData throws and a null one
                        // never matches.
                        string itemname = (string)cell.UserData;
                        if (value.ItemName == itemname)
                        {
                            if (value.ResultID == ResultID.S_OK)
                            {
                                // With ShowValue off, a good value leaves the cell untouched,
                                // style included, because continue jumps to the next column. Error
                                // results are still styled.
                                if (!tabDia.ItemParam.ShowValue)
                                    continue;

                                if (value.Value.GetType() == typeof(double) || value.Value.GetType() == typeof(float))
                                {
                                    double wert = Convert.ToDouble(value.Value);
                                    System.Globalization.NumberFormatInfo fi = new System.Globalization.NumberFormatInfo();
                                    fi.NumberDecimalDigits = Convert.ToInt32(tabDia.ItemParam.NoDecimals);
                                    // Same fixed-point rule as the bar footer: only double and
                                    // float values use NoDecimals digits.
                                    tabel[row, col] = wert.ToString("F", fi);
                                }
                                else
                                {
                                    tabel[row, col] = value.Value.ToString();
                                }

                                string strQuality = "";
                                if (value.QualitySpecified)
                                {
                                    strQuality += value.Quality.QualityBits.ToString();
                                    if (value.Quality.LimitBits != limitBits.none)
                                    {
                                        strQuality += ", ";
                                        strQuality += value.Quality.LimitBits.ToString();
                                    }
                                    if (value.Quality.VendorBits != 0)
                                    {
                                        strQuality += String.Format(", {0:X}", value.Quality.VendorBits);
                                    }
                                }
                                {
                                    // Same limit-bit rule as GetColor, applied to the single cell.
                                    Opc.Da.Quality q = value.Quality;
                                    switch (q.LimitBits)
                                    {
                                        case limitBits.high:
                                            if ((value.Quality.VendorBits & 16) == 16)
                                                cell.Style = tabel.Styles["HiHi"];
                                            else
                                                cell.Style = tabel.Styles["Hi"];
                                            break;
                                        case limitBits.low:
                                            if ((value.Quality.VendorBits & 32) == 32)
                                                cell.Style = tabel.Styles["LoLo"];
                                            else
                                                cell.Style = tabel.Styles["Lo"];
                                            break;
                                        default:
                                            // The neutral style for this grid type is named
                                            // StandardColor, not Standard as in the row-per-item
                                            // grid.
                                            cell.Style = tabel.Styles["StandardColor"];
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Failed results show dashes only when values are shown. The cell
                                // is always styled ERROR and the error is logged.
                                if (tabDia.ItemParam.ShowValue) tabel[row, col] = "-----";
                                cell.Style = tabel.Styles["ERROR"];
                                DebugInfo.AddMessageToLogFile((short)1, value.ItemName + " : " +
                                                                         OPCUTILS.GetErrorText(value.ResultID, this.m_Subscription));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile((short)1, "PG: InitCheckForTableDisplaying2: " + ex.Message);
            }
        }

        /// <summary>
        /// Appends this value to every ZedGraph line curve whose label equals the item name. It
        /// scrolls the X axis when the timestamp passes its maximum and then drops points left of
        /// the new minimum, and it redraws only if some curve matched.
        /// </summary>
        private void CheckValuesForLinePELRAVELDisplaying(ItemValueResult value, ZedGraph.ZedGraphControl LineChart)
        {
            ZedGraph.GraphPane myPane = LineChart.GraphPane;
            bool needsUpdate = false;

            // X values are OLE Automation dates, that is days since 1899-12-30 with the time as a
            // fraction, so axis widths are measured in days.
            double time = value.Timestamp.ToOADate();

            try
            {
                // The conversion happens before any curve is touched. A value that cannot be
                // converted aborts the whole update, even for bad-quality points.
                double d_value = Convert.ToDouble(value.Value);

                foreach (ZedGraph.LineItem curve in myPane.CurveList)
                {
                    if (curve.IsLine && curve.Label.Text == value.ItemName)
                    {

                        // Den Graphen zusätzlich nach links verschieben, wenn die Zeit außerhalb des x-Axis Max liegt
                        if (time > myPane.XAxis.Scale.Max)
                        {
                            // Die aktuelle Breite (Max-Min) bestimmen
                            double xWidth = myPane.XAxis.Scale.Max - myPane.XAxis.Scale.Min;

                            // Die aktuelle x-Achse um 10% der Breite nach links verschieben
                            double newXMax = time + .1 * xWidth;
                            // The window keeps its width and is placed so that the new point sits
                            // at 90% of it. Example: Min 100, Max 110 and time 112 give Max 113
                            // and Min 103.
                            double newXMin = newXMax - xWidth;

                            myPane.XAxis.Scale.Max = newXMax;
                            myPane.XAxis.Scale.Min = newXMin;
                        }

                        // Non-Good quality adds a point at double.MaxValue, which ZedGraph treats
                        // as a missing value, so the line shows a gap there.
                        if (value.Quality != Opc.Da.Quality.Good)
                            curve.AddPoint(time, double.MaxValue, myPane, LineChart.IsFastModeDiagram());
                        else if (value.Value.GetType() != typeof(bool))
                            curve.AddPoint(time, d_value, myPane, LineChart.IsFastModeDiagram());
                        else
                        {
                            // Boolean values are drawn as steps. If the last Y differs from the
                            // new state, a point with the old Y is added at the new time first.
                            // Example: last Y 0 and value true give (t,0) then (t,1), a vertical
                            // edge.
                            int val = (d_value < 1) ? 0 : 1;
                            int index = curve.Points.Count - 1;
                            if (index >= 0)
                            {
                                int old = Convert.ToInt32(curve.Points[index].Y);
                                if (old != val)
                                {
                                    curve.AddPoint(time, old);
                                }
                            }
                            curve.AddPoint(time, d_value);
                        }

                        needsUpdate = true;

                        // Points are assumed to be in time order. Leading points left of the axis
                        // minimum are removed until the first visible one. Example: with Min 103,
                        // points at 101 and 102 go and the point at 104 stays.
                        while (curve.NPts > 0)
                        {
                            if (curve.Points[0].X >= myPane.XAxis.Scale.Min)
                                break;
                            else
                                curve.RemovePoint(0);
                        }
                    }
                }

                // Invalidate triggers a single repaint after all matching curves are processed.
                if (needsUpdate)
                    LineChart.Invalidate();

            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile((short)1, "PG: CheckValuesForLinePELRAVELDisplaying: " + ex.Message);
            }

        }

        /// <summary>
        /// Adds the value to every series in C1 chart groups 0 and 1 whose Label equals the item
        /// name, but only for S_OK results. Both groups follow the same steps: scroll the X axis,
        /// trim old points, then append a hole, a number or a boolean step. Both groups share
        /// AxisX, so scrolling done in the group 0 loop also sets the minimum used for trimming
        /// group 1.
        /// </summary>
        private void CheckValuesForLineC1Displaying(ItemValueResult value, C1.Win.C1Chart.C1Chart LineChart)
        {
            try
            {

                for (int i = 0; i < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
                {
                    if (value.ItemName == LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label)
                        if (value.ResultID == ResultID.S_OK)
                        {
                            // Die Zeit in OADate Werte umrechnen
                            double time = value.Timestamp.ToOADate();

                            // Den Graphen zusätzlich nach links verschieben, wenn die Zeit außerhalb des x-Axis Max liegt
                            if (time > LineChart.ChartArea.AxisX.Max)
                            {
                                // Die aktuelle Breite (Max-Min) bestimmen
                                double xWidth = LineChart.ChartArea.AxisX.Max - LineChart.ChartArea.AxisX.Min;

                                // Die aktuelle x-Achse um 10% der Breite nach links verschieben
                                double newXMax = time + .1 * xWidth;
                                double newXMin = newXMax - xWidth;

                                LineChart.ChartArea.AxisX.Max = newXMax;
                                LineChart.ChartArea.AxisX.Min = newXMin;

                                // Trimming only happens when the axis scrolls. X and Y are removed
                                // together so the two arrays stay aligned.
                                while (LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Length > 0)
                                {
                                    if ((double)(LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X[0]) >= LineChart.ChartArea.AxisX.Min)
                                        break;
                                    else
                                    {
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.RemoveAt(0);
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.RemoveAt(0);
                                    }
                                }
                            }

                            // When NICEUTILS.CheckForDisplayingHole, using the configured
                            // HoleIfError setting, reports a hole, the group's Hole value is
                            // stored as Y, and C1 breaks the line there.
                            if(NICEUTILS.CheckForDisplayingHole(value, m_ConfigData.LineChartData.HoleIfError))
                            {
                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(time);
                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(LineChart.ChartGroups.Group0.ChartData.Hole);
                            }
                            else if (value.Value.GetType() != typeof(bool))
                            {
                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(time);
                                double d_value = Convert.ToDouble(value.Value);
                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(d_value);
                            }
                            else
                            {
                                // A boolean is unboxed directly and plotted as 0 or 1. As with
                                // ZedGraph, a change from the last Y first repeats the old level
                                // at the new time to draw a vertical step.
                                int val = (bool)value.Value ? (int)1 : (int)0;
                                int index = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Length - 1;
                                if (index >= 0)
                                {
                                    int old = Convert.ToInt32(LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y[index]);
                                    if (old != val)
                                    {
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(time);
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(old);
                                    }
                                }
                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(time);
                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(val);
                            }

                            
                        }
                        

                }

                // Group 1 repeats the group 0 logic. A series whose label appears in both groups
                // gets the point in each.
                for (int i = 0; i < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
                {
                    if (value.ItemName == LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label)
                        if (value.ResultID == ResultID.S_OK)
                        {
                            // Die Zeit in OADate Werte umrechnen
                            double time = value.Timestamp.ToOADate();

                            // Den Graphen zusätzlich nach links verschieben, wenn die Zeit außerhalb des x-Axis Max liegt
                            if (time > LineChart.ChartArea.AxisX.Max)
                            {

                                // Die aktuelle Breite (Max-Min) bestimmen
                                double xWidth = LineChart.ChartArea.AxisX.Max - LineChart.ChartArea.AxisX.Min;

                                // Die aktuelle x-Achse um 10% der Breite nach links verschieben
                                double newXMax = time + .1 * xWidth;
                                // Same scroll rule as group 0: the width is kept and the new point
                                // lands at 90% of the window.
                                double newXMin = newXMax - xWidth;

                                LineChart.ChartArea.AxisX.Max = newXMax;
                                LineChart.ChartArea.AxisX.Min = newXMin;

                                while (LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X.Length > 0)
                                {
                                    if ((double)(LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X[0]) >= LineChart.ChartArea.AxisX.Min)
                                        break;
                                    else
                                    {
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X.RemoveAt(0);
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y.RemoveAt(0);
                                    }
                                }
                            }

                            // Hole detection uses the same HoleIfError configuration as group 0.
                            if (NICEUTILS.CheckForDisplayingHole(value, m_ConfigData.LineChartData.HoleIfError))
                            {
                                LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X.Add(time);
                                LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y.Add(LineChart.ChartGroups.Group1.ChartData.Hole);
                            }
                            else if (value.Value.GetType() != typeof(bool))
                            {
                                LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X.Add(time);
                                double d_value = Convert.ToDouble(value.Value);
                                LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y.Add(d_value);
                            }
                            else
                            {
                                // Boolean step logic identical to group 0, applied to this group's
                                // series.
                                int val = (bool)value.Value ? (int)1 : (int)0;
                                int index = LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y.Length - 1;
                                if (index >= 0)
                                {
                                    int old = Convert.ToInt32(LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y[index]);
                                    if (old != val)
                                    {
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X.Add(time);
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y.Add(old);
                                    }
                                }
                                LineChart.ChartGroups.Group1.ChartData.SeriesList[i].X.Add(time);
                                LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Y.Add(val);
                            }
                        }

                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile((short)1, "PG: CheckValuesForLineC1Displaying: " + ex.Message);
            }

        }

        /// <summary>
        /// Maps a result to one of the item's configured colours. A failed result gives ErrorColor.
        /// Limit bits are checked before quality, so a value at a high or low limit gets a limit
        /// colour even when its quality is not Good.
        /// </summary>
        private Color GetColor(ItemValueResult value, Itemparam param)
        {
            if (value.ResultID != ResultID.S_OK)
                return param.ErrorColor;

            Opc.Da.Quality q = value.Quality;
            switch (q.LimitBits)
            {
                case limitBits.high:
                    // Example: LimitBits high with VendorBits 0x30 gives HiHiColor because bit 16
                    // is set, while VendorBits 0x20 gives HiColor.
                    if ((value.Quality.VendorBits & 16) == 16)
                        return param.HiHiColor;
                    else
                        return param.HiColor;
                case limitBits.low:
                    // A low limit gives LoLoColor only when vendor bit 32 is set; otherwise it
                    // gives LoColor.
                    if ((value.Quality.VendorBits & 32) == 32)
                        return param.LoLoColor;
                    else
                        return param.LoColor;
                default:
                    // Without a limit, only quality exactly equal to Quality.Good gives the
                    // standard colour. Any other quality falls back to ErrorColor.
                    if (value.Quality == Opc.Da.Quality.Good)
                    {
                        return param.StdColor;
                    }
                    else
                    {
                        return param.ErrorColor;
                    }
            }
        }
        #endregion

    }
}
