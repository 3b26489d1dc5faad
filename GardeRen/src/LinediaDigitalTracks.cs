/*
 * Shows the sixteen digital tracks of a line chart, lets the user restyle them through a property
 * grid, and saves the result to the program's configuration file. The constructor copies the
 * loaded line configurations into a 32-slot array. It then styles each chart series from slot
 * series + 16 and applies the chart-wide colours, font and title positions. Three radio buttons
 * decide which wrapper object the grid edits, and two checked lists narrow that to one track or
 * one alarm zone. New rebuilds sixteen sample series, and Save reads the styles back from the
 * chart into slots 16 onward, writes them with the chart settings and then reloads the
 * configuration.
 */
namespace GardeRen
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using TordeVel;

    /// <summary>
    /// Zusammenfassung für LinediaDigitalTracks.
    /// </summary>
    public class LinediaDigitalTracks : Form
    {

        private ToolStrip toolStrip1;

        /// <summary>
        /// Wired in the designer to neuToolStripButton_Click.
        /// </summary>
        private ToolStripButton newTrackLineButton;
        /// <summary>
        /// Wired in the designer to speichernToolStripButton_Click.
        /// </summary>
        private ToolStripButton saveTrackLInesButton;
        private ToolStripMenuItem ResetLineMI;
        private ToolStripMenuItem SendSingleValueMI;
        private ToolStripMenuItem SendToAllValuesMI;
        /// <summary>
        /// Four entries in the same order as the chart's alarm zones, so an item index is passed
        /// straight on as a zone index.
        /// </summary>
        private CheckedListBox AlarmZoneselect;
        private ToolStripMenuItem DontShowPropMI;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem ShowItemPropertiesMI;
        private System.Windows.Forms.Timer CheckTimer;
        private System.Collections.ArrayList valueText = new System.Collections.ArrayList();
        private System.Collections.ArrayList chartData = new System.Collections.ArrayList();
        private System.Collections.ArrayList ZoomData = new System.Collections.ArrayList();

        /// <summary>
        /// Replaced by the constructor argument, then handed to the alarm wrapper and to the reload
        /// that follows a save.
        /// </summary>
        private string m_CultureString = "de";
        private DateTime dtLineMoved = DateTime.Now;
        private Hashtable m_NoDecimals = new Hashtable();

        public int UpdateRate = 1000;
        public int DisplayIntv = 10000;
        public string m_X_Item = "";

        private const string cInfoLabel = "FloatingInfo";
        private const float hole_value = System.Single.MaxValue;

        /// <summary>
        /// Holds 32 line configurations. The digital tracks use slots 16 to 31. Slots 0 to 15 keep
        /// what was loaded, so the save writes them back unchanged.
        /// </summary>
        private SINGLELINECONFIG[] m_SingleLines = new SINGLELINECONFIG[32];

        /// <summary>
        /// Built once in the constructor and reused; the alarm handlers only switch which zone it
        /// points at through SetZoneIndex.
        /// </summary>
        private GALMEVIA.AlarmPropertyClass m_AlarmProperty;
        /// <summary>
        /// Rebuilt for each track selection, wrapping the chart together with one series index.
        /// </summary>
        private TordeVel.LineDiagramClass m_LineProperty;
        /// <summary>
        /// Rebuilt each time the general-properties button becomes checked.
        /// </summary>
        private GALMEVIA.GeneralChartPropertyClass m_ChartProperty;


        private TordeVel.PELRAVELResources m_Res;
        /// <summary>
        /// Read by the constructor and by SetLineAttributs, and replaced wholesale when a save
        /// reloads the configuration through Init.
        /// </summary>
        private TordeVel.MSICONFIGSTRUCT m_ConfigData;

        public short m_DiagramMode;

        private ContextMenuStrip contextMenuTable;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Shows one of the three wrapper objects at a time; whichever handler ran last decides
        /// which one.
        /// </summary>
        private PropertyGrid propertyGrid1;
        private Label label1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem ShowPropMI;
        private RadioButton propertyGeneralRBTN;
        /// <summary>
        /// Sixteen entries whose indexes match the series indexes of Group0, so item i selects
        /// track i + 1.
        /// </summary>
        private CheckedListBox lineSelect;
        public C1.Win.C1Chart.C1Chart LineChart;
        private GroupBox groupBox1;
        private RadioButton propertyAlarmRBTN;
        private RadioButton propertyLineRBTN;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Konstruktion
        /// <summary>
        /// Builds the form in a fixed order: alarm zones, the two property wrappers, the 32 slots,
        /// the series styles and then the chart-wide settings.
        /// </summary>
        public LinediaDigitalTracks(string CultureString,TordeVel.MSICONFIGSTRUCT ConfigData,TordeVel.PELRAVELResources Res)
        {
            // Must run before the try block, because everything below reads LineChart and the
            // lists it creates; the series count of the designer chart decides how many tracks get
            // styled.
            InitializeComponent();

            try
            {
                m_CultureString = CultureString;

                m_ConfigData = ConfigData;
                m_Res = Res;

                // Without resources the controls keep their designer texts.
                if (m_Res != null)
                    m_Res.ChangeTextInForm(this);


                // The four zones have to exist before they are styled below and before
                // AlarmPropertyClass receives the collection. Index 0 is LoLo, 1 is Lo, 2 is Hi
                // and 3 is HiHi, the same order the save uses.
                for (int i = 0; i < 4; i++)
                    LineChart.ChartArea.PlotArea.AlarmZones.AddNewZone();

                C1.Win.C1Chart.AlarmZonesCollection alarmZones = LineChart.ChartArea.PlotArea.AlarmZones;

                if (m_ConfigData.SingleLines != null && m_ConfigData.SingleLines.Length > 0)
                {
                    // Colours and shapes come from slot 0. Every zone still starts hidden,
                    // whatever slot 0 says about visibility.
                    alarmZones[0].Visible = false;
                    // The zones belong to the plot area and are shared by all tracks, so a single
                    // slot supplies their colours and shapes.
                    alarmZones[0].BackColor = m_ConfigData.SingleLines[0].LoLoAlarmZoneColor;
                    alarmZones[0].Shape = m_ConfigData.SingleLines[0].LoLoAlarmZoneShape;

                    alarmZones[1].Visible = false;
                    alarmZones[1].BackColor = m_ConfigData.SingleLines[0].LoAlarmZoneColor;
                    alarmZones[1].Shape = m_ConfigData.SingleLines[0].LoAlarmZoneShape;

                    alarmZones[2].Visible = false;
                    alarmZones[2].BackColor = m_ConfigData.SingleLines[0].HiAlarmZoneColor;
                    alarmZones[2].Shape = m_ConfigData.SingleLines[0].HiAlarmZoneShape;

                    alarmZones[3].Visible = false;
                    alarmZones[3].BackColor = m_ConfigData.SingleLines[0].HiHiAlarmZoneColor;
                    alarmZones[3].Shape = m_ConfigData.SingleLines[0].HiHiAlarmZoneShape;
                }

                // Receives the zones only after they are styled, together with the whole
                // configuration and the culture.
                m_AlarmProperty = new GALMEVIA.AlarmPropertyClass(alarmZones, m_Res, m_ConfigData, m_CultureString);

                m_ChartProperty = new GALMEVIA.GeneralChartPropertyClass(this.LineChart);
                // Matches the designer, which starts with the general-properties button checked.
                propertyGrid1.SelectedObject = m_ChartProperty;


                // Overrides the designer's 232 so the left pane starts narrower.
                this.splitContainer1.SplitterDistance = 200;
                // The designer checks the general-properties button, so neither selection list is
                // needed at startup.
                lineSelect.Visible = false;
                AlarmZoneselect.Visible = false;



                // With 20 loaded entries, slots 0 to 19 are taken from the file and slots 20 to 31
                // get defaults below.
                int cnt = m_ConfigData.SingleLines.Length;

                // Slots present in the configuration are taken as they are. The rest get defaults
                // copied from the designer series, offset by the number already loaded and wrapped
                // round the series list. With 10 loaded lines, slot 10 takes series 0.
                for (int e = 0; e < m_SingleLines.Length; e++)
                {
                    if (m_ConfigData.SingleLines != null && cnt > e)
                    {
                        m_SingleLines[e] = m_ConfigData.SingleLines[e];
                        continue;
                    }

                    m_SingleLines[e] = new SINGLELINECONFIG();
                    // With 10 loaded lines and 16 designer series, slot 31 gives (31 - 10) % 16 =
                    // 5 and copies series 5. An empty series list makes the modulo divide by zero,
                    // which ends in the catch.
                    int src = (e - cnt) % LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
                    m_SingleLines[e].LineColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[src].LineStyle.Color;
                    m_SingleLines[e].LinePattern = LineChart.ChartGroups.Group0.ChartData.SeriesList[src].LineStyle.Pattern;
                    m_SingleLines[e].LineThickness = LineChart.ChartGroups.Group0.ChartData.SeriesList[src].LineStyle.Thickness;

                    m_SingleLines[e].SymbolColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[src].SymbolStyle.Color;
                    m_SingleLines[e].SymbolShape = LineChart.ChartGroups.Group0.ChartData.SeriesList[src].SymbolStyle.Shape;
                    m_SingleLines[e].SymbolSize = LineChart.ChartGroups.Group0.ChartData.SeriesList[src].SymbolStyle.Size;

                    // The outline flag is carried as OutlineWidth > 0, the same rule
                    // SetLineAttributs and Save use.
                    if (LineChart.ChartGroups.Group0.ChartData.SeriesList[src].SymbolStyle.OutlineWidth > 0)
                        m_SingleLines[e].SymbolOutline = true;
                    else
                        m_SingleLines[e].SymbolOutline = false;

                    // Only slot 0 gets visible alarm zones by default, and that happens only when
                    // the configuration held no lines at all.
                    m_SingleLines[e].LoLoAlarmZoneVisible = (e == 0) ? true : false;
                    // Default zone colours run blue, light blue, deep pink and red from LoLo to
                    // HiHi, and every default shape is a rectangle.
                    m_SingleLines[e].LoLoAlarmZoneColor = System.Drawing.Color.Blue;
                    m_SingleLines[e].LoLoAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;

                    m_SingleLines[e].LoAlarmZoneVisible = (e == 0) ? true : false;
                    m_SingleLines[e].LoAlarmZoneColor = System.Drawing.Color.LightBlue;
                    m_SingleLines[e].LoAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;


                    m_SingleLines[e].HiAlarmZoneVisible = (e == 0) ? true : false;
                    m_SingleLines[e].HiAlarmZoneColor = System.Drawing.Color.DeepPink;
                    m_SingleLines[e].HiAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;

                    m_SingleLines[e].HiHiAlarmZoneVisible = (e == 0) ? true : false;
                    m_SingleLines[e].HiHiAlarmZoneColor = System.Drawing.Color.Red;
                    m_SingleLines[e].HiHiAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
                }

                int no;
                // One pass per designer series, so a chart with fewer than 16 series leaves the
                // higher track slots off screen.
                for (int i = 0; i < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
                {
                    // no is the one-based track number and is used only in the label.
                    no = i + 1;
                    // Series i is styled from slot i + 16, so track 1 reads slot 16 and track 16
                    // reads slot 31. Slots 0 to 15 are never drawn here; they are only carried
                    // through to the save.
                    SetLineAttributs(0, i, i + 16);
                    // "#0" prints the number without padding, giving labels that end in 1 to 16.
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label = (m_Res != null ? m_Res.GetString("TRACK") : "") + no.ToString("#0");
                }

                // Chart-wide appearance comes from LineChartData and is independent of the
                // per-line slots; Save writes these same fields back into a LINECHARTCONFIG.
                this.LineChart.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                this.LineChart.BorderStyle = m_ConfigData.LineChartData.ChartBorder;
                this.LineChart.ChartArea.PlotArea.BackColor = m_ConfigData.LineChartData.PlotBackcolor;

                // The font style is stored as four flags and rebuilt here by OR-ing them onto
                // Regular, which is zero. For example, Bold and Italic set gives Bold | Italic.
                System.Drawing.FontStyle fStyle = System.Drawing.FontStyle.Regular;

                if (m_ConfigData.LineChartData.Bold)
                    fStyle = fStyle | System.Drawing.FontStyle.Bold;

                if (m_ConfigData.LineChartData.Italic)
                    fStyle = fStyle | System.Drawing.FontStyle.Italic;

                if (m_ConfigData.LineChartData.Strikeout)
                    fStyle = fStyle | System.Drawing.FontStyle.Strikeout;

                if (m_ConfigData.LineChartData.Underline)
                    fStyle = fStyle | System.Drawing.FontStyle.Underline;

                // Size, unit, character set and the vertical flag are passed through unchanged;
                // only the style is rebuilt from flags.
                this.LineChart.Font = new System.Drawing.Font(m_ConfigData.LineChartData.FontName,
                                            m_ConfigData.LineChartData.FontSize,
                                            fStyle,
                                            m_ConfigData.LineChartData.FontUnit,
                                            m_ConfigData.LineChartData.GdiCharset,
                                            m_ConfigData.LineChartData.GdiVerticalFont);

                // Footer, header and legend each take a stored Compass position and a visibility
                // flag.
                this.LineChart.Footer.Compass = m_ConfigData.LineChartData.FooterPosition;
                this.LineChart.Footer.Visible = m_ConfigData.LineChartData.FooterVisible;

                this.LineChart.Header.Compass = m_ConfigData.LineChartData.HeaderPosition;
                this.LineChart.Header.Visible = m_ConfigData.LineChartData.HeaderVisible;

                this.LineChart.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                this.LineChart.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;

            }
            catch (Exception ex)
            {
                // Any error ends construction early and is only shown. The form still opens with
                // whatever was set before the failure.
                System.Windows.Forms.MessageBox.Show(ex.Message, (m_Res != null ? m_Res.GetString("ERROR") : ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        /// <summary>
        /// Copies line style, symbol style and the outline flag from configuration entry lineNo
        /// onto series number series of group grp. Only grp 0 and 1 are handled, and any other
        /// value changes nothing. It reads m_ConfigData.SingleLines, not m_SingleLines. As a
        /// result, a slot that only got defaults in the constructor is not applied here, and that
        /// series keeps its designer style.
        /// </summary>
        private void SetLineAttributs(int grp, int series, int lineNo)
        {
            // Returns without changes when the configuration has no entry for lineNo, so the
            // series keeps its current style.
            if (m_ConfigData.SingleLines == null || lineNo >= m_ConfigData.SingleLines.Length)
                return;

            // Group0 holds the tracks; Group1 is styled by the same rules when a caller asks for
            // it.
            if (grp == 0)
            {
                // A series index beyond this group's list is ignored rather than raising.
                if (series < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
                {
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;

                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;

                    // With the outline on, the symbol gets a 1-pixel black border. With it off,
                    // the width is 0 and the outline takes the symbol colour. Saving reads the
                    // flag back as OutlineWidth > 0, so both sides must keep using width to carry
                    // the flag.
                    if (m_ConfigData.SingleLines[lineNo].SymbolOutline)
                    {
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 1;
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 0;
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor = m_ConfigData.SingleLines[lineNo].SymbolColor;
                    }
                }
            }
            else if (grp == 1)
            {
                // Same bounds rule as for Group0: an index past this group's list is skipped.
                if (series < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
                {
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;

                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;

                    // Same outline rule as for Group0.
                    if (m_ConfigData.SingleLines[lineNo].SymbolOutline)
                    {
                        LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 1;
                        LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 0;
                        LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor = m_ConfigData.SingleLines[lineNo].SymbolColor;
                    }

                }
            }
        }

        /// <summary>
        /// Switches the grid back to the chart-wide settings and hides both selection lists.
        /// </summary>
        private void propertyGeneralRBTN_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both on the button losing the check and on the one gaining it.
            // Only the gaining side rebuilds the grid, so each switch creates a fresh wrapper over
            // the current chart.
            if (this.propertyGeneralRBTN.Checked)
            {
                lineSelect.Visible = false;
                AlarmZoneselect.Visible = false;

                m_ChartProperty = new GALMEVIA.GeneralChartPropertyClass(this.LineChart);
                this.propertyGrid1.SelectedObject = m_ChartProperty;
            }
        }

        /// <summary>
        /// Switches the grid to one track's settings, using the first checked track, or track 1
        /// when none is checked.
        /// </summary>
        private void propertyLineRBTN_CheckedChanged(object sender, EventArgs e)
        {
            int idx = 0;

            if (this.propertyLineRBTN.Checked)
            {
                this.lineSelect.Visible = true;
                AlarmZoneselect.Visible = false;

                // With nothing checked, the first track is used.
                for (int i = 0; i < lineSelect.Items.Count; i++)
                {
                    if (this.lineSelect.GetItemCheckState(i) == System.Windows.Forms.CheckState.Checked)
                    {
                        idx = i;
                        break;
                    }
                }
                // idx is the list index, which equals the series index in Group0.
                m_LineProperty = new LineDiagramClass(this.LineChart, idx);
                this.propertyGrid1.SelectedObject = m_LineProperty;
            }
        }

        /// <summary>
        /// Switches the grid to one alarm zone, picked as the first checked zone or zone 0. The
        /// designer keeps this radio button hidden.
        /// </summary>
        private void propertyAlarmRBTN_CheckedChanged(object sender, EventArgs e)
        {
            int idx = 0;

            if (this.propertyAlarmRBTN.Checked)
            {
                this.lineSelect.Visible = false;
                this.AlarmZoneselect.Visible = true;

                C1.Win.C1Chart.AlarmZonesCollection alarmZones = LineChart.ChartArea.PlotArea.AlarmZones;

                for (int i = 0; i < AlarmZoneselect.Items.Count; i++)
                {
                    if (this.AlarmZoneselect.GetItemCheckState(i) == System.Windows.Forms.CheckState.Checked)
                    {
                        idx = i;
                        break;
                    }
                }

                // Only an index that names an existing zone (0 to 3 after the constructor) is
                // passed on. A higher index leaves the grid showing its previous object.
                if (idx >= 0 && idx < alarmZones.Count)
                {
                    // Reassigning the shared wrapper makes it the grid's object again after a line
                    // or general view.
                    m_AlarmProperty.SetZoneIndex(idx);
                    this.propertyGrid1.SelectedObject = m_AlarmProperty;
                }
            }
        }

        private void lineSelect_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // ItemCheck fires before the new state is applied. Unchecking the other items raises
            // this event again with NewValue Unchecked, which this test filters out. The list
            // therefore acts as a single selection without recursing further.
            if (e.Index >= 0 && e.NewValue == System.Windows.Forms.CheckState.Checked)
            {
                for (int i = 0; i < lineSelect.Items.Count; i++)
                {
                    if (i != e.Index)
                        this.lineSelect.SetItemCheckState(i, System.Windows.Forms.CheckState.Unchecked);
                }
                // Outside line and alarm mode the check only records the choice;
                // propertyLineRBTN_CheckedChanged reads it when the user next switches to line
                // mode.
                if (propertyLineRBTN.Checked)
                {
                    // e.Index is used because the new check state is not yet applied when
                    // ItemCheck runs.
                    m_LineProperty = new LineDiagramClass(this.LineChart, e.Index);
                    this.propertyGrid1.SelectedObject = m_LineProperty;
                }
                else if (propertyAlarmRBTN.Checked)
                {
                    // In alarm mode the track index stands in for the zone index, so tracks 1 to 4
                    // select zones 0 to 3 and higher tracks change nothing.
                    C1.Win.C1Chart.AlarmZonesCollection alarmZones = LineChart.ChartArea.PlotArea.AlarmZones;

                    // Same range rule: a track index with no matching zone leaves the grid
                    // unchanged.
                    if (e.Index >= 0 && e.Index < alarmZones.Count)
                    {
                        m_AlarmProperty.SetZoneIndex(e.Index);
                        this.propertyGrid1.SelectedObject = m_AlarmProperty;
                    }
                }
            }
        }

        private void AlarmZoneselect_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // Same single-selection rule as the track list: the nested ItemCheck calls carry
            // Unchecked and stop at this test.
            if (e.Index >= 0 && e.NewValue == System.Windows.Forms.CheckState.Checked)
            {
                for (int i = 0; i < AlarmZoneselect.Items.Count; i++)
                {
                    if (i != e.Index)
                        this.AlarmZoneselect.SetItemCheckState(i, System.Windows.Forms.CheckState.Unchecked);
                }
                // Outside alarm mode the check is only recorded, and
                // propertyAlarmRBTN_CheckedChanged reads it when alarm mode is next entered.
                if (this.propertyAlarmRBTN.Checked)
                {
                    C1.Win.C1Chart.AlarmZonesCollection alarmZones = LineChart.ChartArea.PlotArea.AlarmZones;

                    if (e.Index >= 0 && e.Index < alarmZones.Count)
                    {
                        m_AlarmProperty.SetZoneIndex(e.Index);
                        this.propertyGrid1.SelectedObject = m_AlarmProperty;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the chart's current state. Slots 0 to 15 of m_SingleLines go back as they were
        /// loaded or defaulted, and the slots from 16 upward are rebuilt from the chart series.
        /// </summary>
        private void speichernToolStripButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // After New this is 16, which fills slots 16 to 31 exactly.
                int seriesCnt = LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
                int n = 0;

                // Writes the chart back using the same offset the constructor reads with: series n
                // goes to slot n + 16. The array has 32 slots, so more than 16 series would run
                // past its end and land in the catch below.
                for (int j = 16; j < 16 + seriesCnt; j++)
                {
                    // Each slot starts from a new SINGLELINECONFIG, so any field not set below
                    // keeps its default rather than the loaded value.
                    m_SingleLines[j] = new SINGLELINECONFIG();

                    // Every track slot gets the name of the current configuration, the same name
                    // the chart record gets below.
                    m_SingleLines[j].szName = m_ConfigData.CnfData.szName;

                    m_SingleLines[j].LineColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[n].LineStyle.Color;
                    m_SingleLines[j].LinePattern = LineChart.ChartGroups.Group0.ChartData.SeriesList[n].LineStyle.Pattern;
                    m_SingleLines[j].LineThickness = LineChart.ChartGroups.Group0.ChartData.SeriesList[n].LineStyle.Thickness;

                    m_SingleLines[j].SymbolColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[n].SymbolStyle.Color;
                    m_SingleLines[j].SymbolShape = LineChart.ChartGroups.Group0.ChartData.SeriesList[n].SymbolStyle.Shape;
                    m_SingleLines[j].SymbolSize = LineChart.ChartGroups.Group0.ChartData.SeriesList[n].SymbolStyle.Size;

                    if (LineChart.ChartGroups.Group0.ChartData.SeriesList[n].SymbolStyle.OutlineWidth > 0)
                        m_SingleLines[j].SymbolOutline = true;
                    else
                        m_SingleLines[j].SymbolOutline = false;

                    // The zones belong to the plot area, not to a series, so every slot receives
                    // the same zone colours and shapes.
                    C1.Win.C1Chart.AlarmZonesCollection alarmZones = LineChart.ChartArea.PlotArea.AlarmZones;
                    //------- Zone 1 is LoLo alarm zone -------------
                    if (alarmZones.Count > 0)
                    {
                        // j starts at 16, so the j == 0 test does not hold here and each zone
                        // visibility flag is stored as false.
                        m_SingleLines[j].LoLoAlarmZoneVisible = (j == 0) ? alarmZones[0].Visible : false;
                        m_SingleLines[j].LoLoAlarmZoneColor = alarmZones[0].BackColor;
                        m_SingleLines[j].LoLoAlarmZoneShape = alarmZones[0].Shape;
                    }

                    //------- Zone 2 is Lo alarm zone ---------------
                    if (alarmZones.Count > 1)
                    {
                        m_SingleLines[j].LoAlarmZoneVisible = (j == 0) ? alarmZones[1].Visible : false;
                        m_SingleLines[j].LoAlarmZoneColor = alarmZones[1].BackColor;
                        m_SingleLines[j].LoAlarmZoneShape = alarmZones[1].Shape;
                    }

                    //------- Zone 3 is Hi alarm zone ---------------
                    if (alarmZones.Count > 2)
                    {
                        m_SingleLines[j].HiAlarmZoneVisible = (j == 0) ? alarmZones[2].Visible : false;
                        m_SingleLines[j].HiAlarmZoneColor = alarmZones[2].BackColor;
                        m_SingleLines[j].HiAlarmZoneShape = alarmZones[2].Shape;
                    }

                    //------- Zone 4 is HiHi alarm zone -------------
                    if (alarmZones.Count > 3)
                    {
                        m_SingleLines[j].HiHiAlarmZoneVisible = (j == 0) ? alarmZones[3].Visible : false;
                        m_SingleLines[j].HiHiAlarmZoneColor = alarmZones[3].BackColor;
                        m_SingleLines[j].HiHiAlarmZoneShape = alarmZones[3].Shape;
                    }

                    // n is the series index and stays 16 below j.
                    n++;
                }

				// SingleLines now refers to this form's array, so later changes to m_SingleLines
				// show through it as well.
				m_ConfigData.SingleLines = m_SingleLines;
				// Gathers the chart-wide settings into the record the constructor later reads as
				// LineChartData.
				LINECHARTCONFIG lc = new LINECHARTCONFIG();

                lc.szName = m_ConfigData.CnfData.szName;

				lc.ChartBackColor = this.LineChart.BackColor;
				lc.ChartBorder = this.LineChart.BorderStyle;
				lc.PlotBackcolor = this.LineChart.ChartArea.PlotArea.BackColor;

				// The font is split back into the same fields the constructor reads, including the
				// four style flags, so a save followed by a reload keeps the font.
				lc.FontName = this.LineChart.Font.Name;
				lc.FontSize = this.LineChart.Font.Size;
				lc.FontUnit = this.LineChart.Font.Unit;

				lc.Bold = this.LineChart.Font.Bold;
				lc.Italic = this.LineChart.Font.Italic;
				lc.Strikeout = this.LineChart.Font.Strikeout;
				lc.Underline = this.LineChart.Font.Underline;

				lc.GdiCharset = this.LineChart.Font.GdiCharSet;
				lc.GdiVerticalFont = this.LineChart.Font.GdiVerticalFont;

				lc.FooterPosition = this.LineChart.Footer.Compass;
				lc.FooterVisible = this.LineChart.Footer.Visible;

				lc.HeaderPosition = this.LineChart.Header.Compass;
				lc.HeaderVisible = this.LineChart.Header.Visible;

				lc.LegendPosition = this.LineChart.Legend.Compass;
				lc.LegendVisible = this.LineChart.Legend.Visible;

				ProgramConfig CnfGenDat = new ProgramConfig();

                // The file lies beside the executable, and its name comes from MSIFILES.CONFIG for
                // the current software type.
                string DataFileName   = System.Windows.Forms.Application.StartupPath +
                                     "\\" + MSIFILES.CONFIG(CONSTANTS.GetSwType());

				// When the file cannot be opened nothing is written, and no message is shown for
				// that case.
				if (CnfGenDat.Open(DataFileName))
				{
					// Passes the whole 32-slot array, so slots 0 to 15 are written back alongside
					// the tracks.
					CnfGenDat.AddOrChangeLineChartData(lc,m_SingleLines);
					// Commits the changed record to the file opened above.
					CnfGenDat.Update();
				}

                // This runs whether or not Open succeeded. It receives m_ConfigData by reference,
                // so afterwards m_ConfigData holds whatever Init leaves in it rather than only the
                // assignment above.
                CnfGenDat.Init(ref m_ConfigData, System.Windows.Forms.Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);

				// Runs after the reload, so Init is called while the file object is still open.
				CnfGenDat.Close();
			}
			catch(Exception ex)
			{
				// A failure part way through leaves m_SingleLines partly rewritten. The slots
				// already filled keep their new values.
				MessageBox.Show(ex.Message,m_Res.GetString("ERROR"),MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

        }

        /// <summary>
        /// Resets the chart to sixteen flat sample tracks styled from slots 16 to 31 of the
        /// configuration.
        /// </summary>
        private void neuToolStripButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Replaces all series with exactly 16 sample tracks, each with its stored style,
                // so a save after New keeps the stored settings.
                LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
                // One-based track number used only in the label.
                int no = 1;
                for (int i = 0; i < 16; i++)
                {
                    // The list was cleared above, so the new series lands at index i and the
                    // following lines can address it by i.
                    LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label = m_Res.GetString("TRACK") + no.ToString("#0");
                    // Called after the series exists; before that, the bounds check in
                    // SetLineAttributs would skip it.
                    SetLineAttributs(0, i, i + 16);
                    no++;

                    // Each sample track gets five points at x = 1 to 5 on a flat line at y = 1.5 +
                    // i. Track 1 sits at 1.5 and track 16 at 16.5, one unit apart.
                    for (double j = 1.0; j < 6.0; j++)
                    {
                        // j doubles as the x value, giving 1, 2, 3, 4 and 5.
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(j);
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(1.5 + i);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Disposes the designer container, which holds the timer and both context menus, then lets
        /// the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinediaDigitalTracks));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.newTrackLineButton = new System.Windows.Forms.ToolStripButton();
            this.saveTrackLInesButton = new System.Windows.Forms.ToolStripButton();
            this.ResetLineMI = new System.Windows.Forms.ToolStripMenuItem();
            this.SendSingleValueMI = new System.Windows.Forms.ToolStripMenuItem();
            this.SendToAllValuesMI = new System.Windows.Forms.ToolStripMenuItem();
            this.AlarmZoneselect = new System.Windows.Forms.CheckedListBox();
            this.DontShowPropMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ShowItemPropertiesMI = new System.Windows.Forms.ToolStripMenuItem();
            this.CheckTimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuTable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ShowPropMI = new System.Windows.Forms.ToolStripMenuItem();
            this.propertyGeneralRBTN = new System.Windows.Forms.RadioButton();
            this.lineSelect = new System.Windows.Forms.CheckedListBox();
            this.LineChart = new C1.Win.C1Chart.C1Chart();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.propertyAlarmRBTN = new System.Windows.Forms.RadioButton();
            this.propertyLineRBTN = new System.Windows.Forms.RadioButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.toolStrip1.SuspendLayout();
            this.contextMenuTable.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LineChart)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newTrackLineButton,
            this.saveTrackLInesButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1066, 25);
            this.toolStrip1.TabIndex = 17;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // newTrackLineButton
            // 
            this.newTrackLineButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newTrackLineButton.Image = ((System.Drawing.Image)(resources.GetObject("newTrackLineButton.Image")));
            this.newTrackLineButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newTrackLineButton.Name = "newTrackLineButton";
            this.newTrackLineButton.Size = new System.Drawing.Size(23, 22);
            this.newTrackLineButton.Text = "&Neu";
            this.newTrackLineButton.Click += new System.EventHandler(this.neuToolStripButton_Click);
            // 
            // saveTrackLInesButton
            // 
            this.saveTrackLInesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveTrackLInesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveTrackLInesButton.Image")));
            this.saveTrackLInesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveTrackLInesButton.Name = "saveTrackLInesButton";
            this.saveTrackLInesButton.Size = new System.Drawing.Size(23, 22);
            this.saveTrackLInesButton.Text = "&Speichern";
            this.saveTrackLInesButton.Click += new System.EventHandler(this.speichernToolStripButton_Click);
            // 
            // ResetLineMI
            // 
            this.ResetLineMI.Name = "ResetLineMI";
            this.ResetLineMI.Size = new System.Drawing.Size(190, 22);
            this.ResetLineMI.Text = "Reset Line";
            // 
            // SendSingleValueMI
            // 
            this.SendSingleValueMI.Name = "SendSingleValueMI";
            this.SendSingleValueMI.Size = new System.Drawing.Size(163, 22);
            this.SendSingleValueMI.Text = "Send Value";
            // 
            // SendToAllValuesMI
            // 
            this.SendToAllValuesMI.Name = "SendToAllValuesMI";
            this.SendToAllValuesMI.Size = new System.Drawing.Size(163, 22);
            this.SendToAllValuesMI.Text = "Send Values";
            // 
            // AlarmZoneselect
            // 
            this.AlarmZoneselect.BackColor = System.Drawing.SystemColors.Control;
            this.AlarmZoneselect.CheckOnClick = true;
            this.AlarmZoneselect.Dock = System.Windows.Forms.DockStyle.Top;
            this.AlarmZoneselect.Items.AddRange(new object[] {
            "Alarmzone 1",
            "Alarmzone 2",
            "Alarmzone 3",
            "Alarmzone 4"});
            this.AlarmZoneselect.Location = new System.Drawing.Point(0, 194);
            this.AlarmZoneselect.Name = "AlarmZoneselect";
            this.AlarmZoneselect.Size = new System.Drawing.Size(232, 64);
            this.AlarmZoneselect.TabIndex = 17;
            this.AlarmZoneselect.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.AlarmZoneselect_ItemCheck);
            // 
            // DontShowPropMI
            // 
            this.DontShowPropMI.Name = "DontShowPropMI";
            this.DontShowPropMI.Size = new System.Drawing.Size(190, 22);
            this.DontShowPropMI.Text = "Don\'t show Properties";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(187, 6);
            // 
            // ShowItemPropertiesMI
            // 
            this.ShowItemPropertiesMI.Name = "ShowItemPropertiesMI";
            this.ShowItemPropertiesMI.Size = new System.Drawing.Size(163, 22);
            this.ShowItemPropertiesMI.Text = "Show Properties";
            // 
            // contextMenuTable
            // 
            this.contextMenuTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowItemPropertiesMI,
            this.toolStripSeparator2,
            this.SendSingleValueMI,
            this.SendToAllValuesMI});
            this.contextMenuTable.Name = "contextMenuStrip1";
            this.contextMenuTable.Size = new System.Drawing.Size(164, 76);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(160, 6);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 320);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(232, 337);
            this.propertyGrid1.TabIndex = 19;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 258);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 62);
            this.label1.TabIndex = 18;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowPropMI,
            this.DontShowPropMI,
            this.toolStripSeparator1,
            this.ResetLineMI});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(191, 76);
            // 
            // ShowPropMI
            // 
            this.ShowPropMI.Name = "ShowPropMI";
            this.ShowPropMI.Size = new System.Drawing.Size(190, 22);
            this.ShowPropMI.Text = "Show Properties";
            // 
            // propertyGeneralRBTN
            // 
            this.propertyGeneralRBTN.AutoSize = true;
            this.propertyGeneralRBTN.Checked = true;
            this.propertyGeneralRBTN.Location = new System.Drawing.Point(12, 19);
            this.propertyGeneralRBTN.Name = "propertyGeneralRBTN";
            this.propertyGeneralRBTN.Size = new System.Drawing.Size(145, 17);
            this.propertyGeneralRBTN.TabIndex = 0;
            this.propertyGeneralRBTN.TabStop = true;
            this.propertyGeneralRBTN.Tag = "Res=GENERALPROPERTY";
            this.propertyGeneralRBTN.Text = "Allgemeine Egenschaften";
            this.propertyGeneralRBTN.UseVisualStyleBackColor = true;
            this.propertyGeneralRBTN.CheckedChanged += new System.EventHandler(this.propertyGeneralRBTN_CheckedChanged);
            // 
            // lineSelect
            // 
            this.lineSelect.BackColor = System.Drawing.SystemColors.Control;
            this.lineSelect.CheckOnClick = true;
            this.lineSelect.Dock = System.Windows.Forms.DockStyle.Top;
            this.lineSelect.Items.AddRange(new object[] {
            "Res=TRACK1",
            "Res=TRACK2",
            "Res=TRACK3",
            "Res=TRACK4",
            "Res=TRACK5",
            "Res=TRACK6",
            "Res=TRACK7",
            "Res=TRACK8",
            "Res=TRACK9",
            "Res=TRACK10",
            "Res=TRACK11",
            "Res=TRACK12",
            "Res=TRACK13",
            "Res=TRACK14",
            "Res=TRACK15",
            "Res=TRACK16"});
            this.lineSelect.Location = new System.Drawing.Point(0, 100);
            this.lineSelect.Name = "lineSelect";
            this.lineSelect.Size = new System.Drawing.Size(232, 94);
            this.lineSelect.TabIndex = 14;
            this.lineSelect.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lineSelect_ItemCheck);
            // 
            // LineChart
            // 
            this.LineChart.ContextMenuStrip = this.contextMenuStrip1;
            this.LineChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LineChart.Interaction.Enabled = true;
            this.LineChart.Interaction.RotateData = "AxesXY;None;None";
            this.LineChart.Interaction.ScaleData = "AxesXY;Control;None";
            this.LineChart.Interaction.TranslationData = "AxesXY;Shift;None";
            this.LineChart.Interaction.ZoomData = "AxesXY;Alt;Left";
            this.LineChart.Location = new System.Drawing.Point(0, 0);
            this.LineChart.Name = "LineChart";
            this.LineChart.PropBag = resources.GetString("LineChart.PropBag");
            this.LineChart.Size = new System.Drawing.Size(830, 618);
            this.LineChart.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.propertyAlarmRBTN);
            this.groupBox1.Controls.Add(this.propertyLineRBTN);
            this.groupBox1.Controls.Add(this.propertyGeneralRBTN);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(232, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Res=LINEDIA_OPTIONS";
            this.groupBox1.Text = "Optionen";
            // 
            // propertyAlarmRBTN
            // 
            this.propertyAlarmRBTN.AutoSize = true;
            this.propertyAlarmRBTN.Location = new System.Drawing.Point(12, 65);
            this.propertyAlarmRBTN.Name = "propertyAlarmRBTN";
            this.propertyAlarmRBTN.Size = new System.Drawing.Size(149, 17);
            this.propertyAlarmRBTN.TabIndex = 2;
            this.propertyAlarmRBTN.Tag = "Res=ALARMPROPERTY";
            this.propertyAlarmRBTN.Text = "Alarmzonen Egenschaften";
            this.propertyAlarmRBTN.UseVisualStyleBackColor = true;
            this.propertyAlarmRBTN.Visible = false;
            this.propertyAlarmRBTN.CheckedChanged += new System.EventHandler(this.propertyAlarmRBTN_CheckedChanged);
            // 
            // propertyLineRBTN
            // 
            this.propertyLineRBTN.AutoSize = true;
            this.propertyLineRBTN.Location = new System.Drawing.Point(12, 42);
            this.propertyLineRBTN.Name = "propertyLineRBTN";
            this.propertyLineRBTN.Size = new System.Drawing.Size(128, 17);
            this.propertyLineRBTN.TabIndex = 1;
            this.propertyLineRBTN.Tag = "Res=LINEPROPERTY";
            this.propertyLineRBTN.Text = "Linien-  Egenschaften";
            this.propertyLineRBTN.UseVisualStyleBackColor = true;
            this.propertyLineRBTN.CheckedChanged += new System.EventHandler(this.propertyLineRBTN_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.AlarmZoneselect);
            this.splitContainer1.Panel1.Controls.Add(this.lineSelect);
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1MinSize = 4;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1066, 657);
            this.splitContainer1.SplitterDistance = 232;
            this.splitContainer1.TabIndex = 20;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.LineChart);
            this.splitContainer2.Panel2MinSize = 4;
            this.splitContainer2.Size = new System.Drawing.Size(830, 657);
            this.splitContainer2.SplitterDistance = 618;
            this.splitContainer2.TabIndex = 0;
            // 
            // LinediaDigitalTracks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1066, 682);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "LinediaDigitalTracks";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=LINEDIADIGITALTRACKS";
            this.Text = "Line Digital Tracks";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuTable.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LineChart)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
