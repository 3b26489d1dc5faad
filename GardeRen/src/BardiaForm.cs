/*
 * Shows sixteen bar charts side by side, with a property grid beside them that edits their shared
 * look. On load, saved chart settings are applied to the designer chart, which is then serialized
 * and cloned into fifteen more charts. InitBars gives each chart four alarm-limit markers and one
 * series, and InitBarProperties binds a BarDiagramClass to the grid so that edits come back
 * through BardiagramPropertyChanged and reach every chart. A timer feeds rising demo values into
 * CheckValuesForDisplaying, which colours each bar by the limit band its value falls in. The save
 * button writes the first chart's settings and the colours to the program config file, and
 * resizing reruns the grid layout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.C1Chart;
using System.Globalization;
using TordeVel;

namespace GardeRen
{
    // bar diagram
    public partial class BardiaForm : System.Windows.Forms.Form
    {
        public Color StandardColor = Color.Green;
        public Color ErrorColor = Color.DarkGray;
        /// <summary>
        /// Order matches the value labels InitBars adds (index 0 LoLo to 3 HiHi); BardiaForm_Load
        /// replaces the whole array with saved colours when saved settings exist.
        /// </summary>
        private Color[] m_AlarmColors = { Color.Blue, Color.LightBlue, Color.Pink, Color.Red };   // LoLo, Lo, Hi, HiHi
        public int UpdateRate = 1000;
        private const string cInfoLabel = "FloatingInfo";
        private const float hole_value = 3.4028235E38f;
        private string m_CultureString = "de";

        /// <summary>
        /// bars[0] is C1BarChart itself, and the other entries are copies built from it, so index 0
        /// serves as the reference for reading current settings.
        /// </summary>
        public C1.Win.C1Chart.C1Chart[] bars;
        /// <summary>
        /// One demo value per bar; all start at 0 and DemoTimer_Tick raises them.
        /// </summary>
        private double[] dValues = new double[16];
        private BarDiagramClass m_BarProperty;
        private MSIResources m_Res;
        private MSICONFIGSTRUCT m_ConfigData;

        public BardiaForm(string CultureString, MSICONFIGSTRUCT ConfigData, TordeVel.MSIResources Res)
        {
            InitializeComponent();
            // Overrides the designer's splitter position of 227.
            splitContainer1.SplitterDistance = 200;
            m_CultureString = CultureString;
            m_ConfigData = ConfigData;
            m_Res = Res;

            // Resources are optional; with null the form keeps the designer texts.
            if (m_Res != null)
            {
                m_Res.ChangeTextInForm(this); 
            }           
        }


        #region Bardiagram
        #region private methods
        /// <summary>
        /// Generiert die einzelnen Diagramme für die BarChart-Ansicht
        /// </summary>
        /// <param name="noOfDiagrams"> Anz. der BarChart-Diagramme </param>
        private void GenerateBarDiagrams(int noOfDiagrams)
        {
            int i = 0;
            int height;
            int width;
            System.Drawing.Size szDiag;

            // With no diagrams requested, bars is left as it was and nothing is added to the
            // panel.
            if (noOfDiagrams < 1) return;

            // Only a starting size; SizeBars at the end replaces it with the grid cell size.
            height = Size.Height - 30;
            width = Size.Width;

            try
            {
                bars = new C1.Win.C1Chart.C1Chart[noOfDiagrams];

                szDiag = new Size(width, height);            
                C1BarChart.Size = szDiag;

                // The designer chart is serialized after any saved settings from BardiaForm_Load
                // were applied, so every copy starts with the same look.
                string str = C1BarChart.SaveChartToString(true);                          
                // The designer chart becomes the first bar and is already in Panel2, so the loop
                // starts at 1.
                bars[0] = C1BarChart;
                 
                for (i = 1; i < bars.Length; i++)
                {
                    bars[i] = new C1.Win.C1Chart.C1Chart();                    
                    bars[i].LoadChartFromString(str);                 
                    bars[i].Size = szDiag;
                    // All copies share the designer chart's context menu.
                    bars[i].ContextMenuStrip = C1BarChart.ContextMenuStrip;
                    splitContainer1.Panel2.Controls.Add(bars[i]);
                }
                SizeBars(noOfDiagrams);
            }
            catch (Exception  ex)
            {
                // On an exception, bars keeps the entries created so far and the later ones stay
                // null.
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Initialisiert die C1BarChart-Elemente
        /// </summary>
        /// <param name="noOfDiagrams"></param>
        private void InitBars(int noOfDiagrams)
        {
            // These become the Y axis range 0..100 below; the alarm markers at 10, 20, 80 and 90
            // sit inside it.
            double dlo = 0.0;
            double dhi = 100.0;
            // Skalierung der Y-Achse

            for (int i = 0; i < noOfDiagrams; i++)
            {
                // Both groups are emptied because the copies are loaded from the serialized
                // designer chart and may carry its series.
                bars[i].ChartGroups.Group0.ChartData.SeriesList.Clear();
                bars[i].ChartGroups.Group1.ChartData.SeriesList.Clear();

                // The Y axis is annotated with the value labels added next instead of automatic
                // numbers.
                bars[i].ChartArea.AxisY.AnnoMethod               = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                // LO-LO Grenzwerte
                ValueLabel vl                                    = bars[i].ChartArea.AxisY.ValueLabels.AddNewLabel();

                // The four labels are added in the order LoLo, Lo, Hi, HiHi, and other methods
                // read them back by index 0 to 3, so this order must stay.
                vl.Color                                         = m_AlarmColors[0];
                vl.Appearance                                    = ValueLabelAppearanceEnum.TriangleMarker;
                vl.GridLine                                      = false;
                vl.MarkerSize                                    = 5;
                vl.NumericValue                                  = 10;

                // LO-Grenzwerte
                vl                                               = bars[i].ChartArea.AxisY.ValueLabels.AddNewLabel();
                vl.Color                                         = m_AlarmColors[1];
                vl.Appearance                                    = ValueLabelAppearanceEnum.TriangleMarker;
                vl.GridLine                                      = false;
                vl.MarkerSize                                    = 5;
                vl.NumericValue                                  = 20;

                // HI-Grenzwerte
                vl                                               = bars[i].ChartArea.AxisY.ValueLabels.AddNewLabel();
                vl.Color                                         = m_AlarmColors[2];
                vl.Appearance                                    = ValueLabelAppearanceEnum.TriangleMarker;
                vl.GridLine                                      = false;
                vl.MarkerSize                                    = 5;
                vl.NumericValue                                  = 80;

                // HI-HI-Grenzwerte
                vl                                               = bars[i].ChartArea.AxisY.ValueLabels.AddNewLabel();
                vl.Color                                         = m_AlarmColors[3];
                vl.Appearance                                    = ValueLabelAppearanceEnum.TriangleMarker;
                vl.GridLine                                      = false;
                vl.MarkerSize                                    = 5;
                vl.NumericValue                                  = 90;
         
                // CheckValuesForDisplaying puts the single point at X = 0, so the range
                // -0.75..0.75 centres the one bar.
                bars[i].ChartArea.AxisX.Min                      = -0.75;
                bars[i].ChartArea.AxisX.Max                      = 0.75;
                bars[i].Header.Text                              = "";
                bars[i].Header.Visible                           = true;
                bars[i].Footer.Text                              = "";
                bars[i].Footer.Visible                           = true;
                bars[i].ChartArea.AxisX.Visible                  = false;
                bars[i].ChartArea.AxisY.Min                      = dlo;
                bars[i].ChartArea.AxisY.Max                      = dhi;
                bars[i].ChartArea.AxisY.Text                     = "Bar " + i.ToString();
                // One series per chart in Group0; CheckValuesForDisplaying writes to
                // SeriesList[0].
                bars[i].ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                bars[i].ChartGroups.Group0.ChartData.SeriesList[0].Label = "Bar " + i.ToString();
            }
        }

        /// <summary>
        /// Setzt das Layout der benötigten Diagramme
        /// </summary>
        /// <param name="noOfDiagrams"></param>
        private void SizeBars(int noOfDiagrams)
        {
            // Also guards Resize events that arrive before BardiaForm_Load has created the bars.
            if (noOfDiagrams < 1 || bars == null) return;

            int i = 0;
            int dy = splitContainer1.Panel2.Height;
            int dx = splitContainer1.Panel2.Width;
            int y = 1;                      // anz. Zeilen im Panel
            int x = 8;                      // anz. Spalten im Panel
            int MaxWidth = 120;             // max. Breite der Diagramme

            Point point = new Point(0, 0);

            try
            {
                // One column per 120 pixels, but never fewer than 8 columns.
                x = dx / 120;
                if (x < 8) x = 8;

                // Width cap per chart; with x at its minimum of 8 this equals one column's width.
                MaxWidth = dx / 8;            

                // Example: Panel2 960 x 600 gives x = 8 and MaxWidth = 120; 16 charts exceed 8, so
                // y = 2 rows, dx = 120 and dy = 300. At 1920 wide, x = 16, so all 16 fit in one
                // row, each 120 wide.
                if (noOfDiagrams <= x)
                {
                    y = 1;
                    dx /= noOfDiagrams;
                }
                else
                {
                    y = noOfDiagrams / x;
                    // Rounds the row count up, e.g. 17 charts in 8 columns need 3 rows.
                    if ((noOfDiagrams % x) > 0) y++;
                    dx /= x;
                }
                dy /= y;

                if(dx>MaxWidth)
                    dx = MaxWidth;

                System.Drawing.Size loSize = new Size(dx, dy);

                // bars[0] always sits at the top left corner.
                this.C1BarChart.Size = loSize;
                this.C1BarChart.Location = point;
                point.X += dx;


                for (i = 1; i < bars.Length; i++)
                {
                    bars[i].Size = loSize;
                    bars[i].Location = point;
                    point.X += dx;
                    // After every x-th chart (i + 1 a multiple of x) the next one starts a new
                    // row; with x = 8, bars[8] lands at (0, dy).
                    if ((i + 1) % x == 0)
                    {
                        point.Y += dy;
                        point.X = 0;
                    }
                    bars[i].Visible = true;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }
        /// <summary>
        /// Instantiiert das Property-Objekt mit den Initialwerten des Balkendiagramms
        /// </summary>
        private void InitBarProperties()
        {
            // Must run after InitBars, since it reads the four value labels of bars[0].
            BARPROPERTIES props;

            //Initialisierung der Property-Grid-Werte
            props.ChartBackgroundColor                           = bars[0].BackColor;
            props.ChartBorderStyle                               = bars[0].BorderStyle;
            props.ChartFont                                      = bars[0].Font;
            props.ChartFooterVisible                             = bars[0].Footer.Visible;
            props.ChartHeaderVisible                             = bars[0].Header.Visible;
            props.StandardColor                                  = StandardColor;
            props.ErrorColor                                     = ErrorColor;
            props.LoLoAlarmColor                                 = bars[0].ChartArea.AxisY.ValueLabels[0].Color;
            props.LoAlarmColor                                   = bars[0].ChartArea.AxisY.ValueLabels[1].Color;
            props.HiAlarmColor                                   = bars[0].ChartArea.AxisY.ValueLabels[2].Color;
            props.HiHiAlarmColor                                 = bars[0].ChartArea.AxisY.ValueLabels[3].Color;

            m_BarProperty                                        = new BarDiagramClass(props);
            // Grid edits come back through this handler, which applies them to every chart.
            m_BarProperty.BardiagramPropertyChanged             += new BardiagramPropertyChangedHandler(BardiagramPropertyChanged);

            // Shows the property object in the left panel for editing.
            propertyGrid1.SelectedObject                         = m_BarProperty;
        }

        /// <summary>
        /// PropertyIndex selects which one field of barProps is applied; an index outside 0..10
        /// changes nothing.
        /// </summary>
        private void BardiagramPropertyChanged(BARPROPERTIES barProps, Int16 PropertyIndex)
        {
            // update the appropriate charts
            // identify them according to the property index
            int i;

            try
            {
                // Update the bargraph
                for (i = 0; i < bars.Length; i++)
                {
                    // The switch sits inside the loop so each chart gets the same change and all
                    // stay equal to bars[0], which saving reads.
                    switch (PropertyIndex)
                    {
                        case 0:
                            bars[i].BackColor = barProps.ChartBackgroundColor;
                            break;
                        case 1:
                            bars[i].BorderStyle = barProps.ChartBorderStyle;
                            break;
                        case 2:
                            bars[i].Font = barProps.ChartFont;
                            bars[i].ChartArea.AxisX.Font = barProps.ChartFont;
                            bars[i].ChartArea.AxisY.Font = barProps.ChartFont;
                            break;
                        case 3:
                            bars[i].Footer.Visible = barProps.ChartFooterVisible;
                            break;
                        case 4:
                            bars[i].Header.Visible = barProps.ChartHeaderVisible;
                            break;
                        
                        // Cases 5 and 10 only set form fields; StandardColor shows on the next
                        // value update, not at once.
                        case 5:
                            StandardColor = barProps.StandardColor;
                            break;
                        case 6:
                            bars[i].ChartArea.AxisY.ValueLabels[0].Color = barProps.LoLoAlarmColor;
                            break;
                        case 7:
                            bars[i].ChartArea.AxisY.ValueLabels[1].Color = barProps.LoAlarmColor;
                            break;
                        case 8:
                            bars[i].ChartArea.AxisY.ValueLabels[2].Color = barProps.HiAlarmColor;
                            break;
                        case 9:
                            bars[i].ChartArea.AxisY.ValueLabels[3].Color = barProps.HiHiAlarmColor;
                            break;
                        case 10:
                            ErrorColor = barProps.ErrorColor;
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Updates only the bar whose index equals no; a null value or an index outside bars leaves
        /// every chart unchanged.
        /// </summary>
        private void CheckValuesForDisplaying(int no, object value)
        {
            int i = 0;
            if (value == null)
                return;

            for (i = 0; i < bars.Length; i++)
            {
                if (i == no)
                {
                    // The old point is cleared first so each chart always holds a single point at
                    // X = 0.
                    bars[i].ChartGroups.Group0.ChartData.SeriesList[0].X.Clear();
                    bars[i].ChartGroups.Group0.ChartData.SeriesList[0].Y.Clear();
                    bars[i].ChartGroups.Group0.ChartData.SeriesList[0].X.Add(0);
                    bars[i].ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(value);

                    // The casts unbox value, so the comparisons need a boxed double, as the demo
                    // timer passes. Bands: above 90 HiHi, above 80 Hi, below 10 LoLo, below 20 Lo,
                    // otherwise StandardColor; e.g. 85 is Hi, exactly 90 is still Hi, exactly 20
                    // is standard.
                    if (((double)value) > 90.0)
                    {
                        // The fill colour is taken from the value label, so colour edits made
                        // through the grid also change the bar fill.
                        bars[i].ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = bars[i].ChartArea.AxisY.ValueLabels[3].Color;
                    }
                    else if (((double)value) > 80.0)
                    {
                        bars[i].ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = bars[i].ChartArea.AxisY.ValueLabels[2].Color;
                    }
                    else if (((double)value) < 10.0)
                    {
                        bars[i].ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = bars[i].ChartArea.AxisY.ValueLabels[0].Color;
                    }
                    else if (((double)value) < 20.0)
                    {
                        bars[i].ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = bars[i].ChartArea.AxisY.ValueLabels[1].Color;
                    }
                    else
                    {
                        bars[i].ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = StandardColor;
                    }
                    // The header shows the time of the last update.
                    bars[i].Header.Text = DateTime.Now.ToString();

                    if (value.GetType() == typeof(double) || value.GetType() == typeof(float))
                    {
                        double dValue = Convert.ToDouble(value);
                        // A fresh NumberFormatInfo holds culture-independent separators; with "N"
                        // and 3 digits, 1234.5 becomes "1,234.500 °C".
                        NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
                        numberFormatInfo.NumberDecimalDigits = 3;
                        bars[i].Footer.Text = dValue.ToString("N", numberFormatInfo) + " °C";
                    }
                    else bars[i].Footer.Text = value.ToString() + " °C";
                    // Only one chart matches no, so the search stops here.
                    break;
                }
            }
        }

        #endregion
        #region eventhandler

        private void neuToolStripButton_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Reads all settings from bars[0]; the property handler keeps every chart equal to it.
        /// </summary>
        private void speichernToolStripButton_Click(object sender, EventArgs e)
        {
            BARCHARTCONFIG barChartConfig;

            barChartConfig = new BARCHARTCONFIG();
            // The name comes from the general config data; BardiaForm_Load only restores saved
            // settings when this name is non-empty.
            barChartConfig.szName = m_ConfigData.CnfData.szName;
            
            barChartConfig.ChartBackColor = bars[0].BackColor;
            barChartConfig.ChartBorder = bars[0].BorderStyle;
            barChartConfig.PlotBackcolor = bars[0].ChartArea.PlotArea.BackColor;
            barChartConfig.FontName = bars[0].Font.Name;
            barChartConfig.FontSize = bars[0].Font.Size;
            barChartConfig.FontUnit = bars[0].Font.Unit;
            barChartConfig.Bold = bars[0].Font.Bold;
            barChartConfig.Italic = bars[0].Font.Italic;
            barChartConfig.Strikeout = bars[0].Font.Strikeout;
            barChartConfig.Underline = bars[0].Font.Underline;
            barChartConfig.GdiCharset = bars[0].Font.GdiCharSet;
            barChartConfig.GdiVerticalFont = bars[0].Font.GdiVerticalFont;
            barChartConfig.FooterPosition = bars[0].Footer.Compass;
            barChartConfig.FooterVisible = bars[0].Footer.Visible;
            barChartConfig.HeaderPosition = bars[0].Header.Compass;
            barChartConfig.HeaderVisible = bars[0].Header.Visible;
            barChartConfig.LegendPosition = bars[0].Legend.Compass;
            barChartConfig.LegendVisible = bars[0].Legend.Visible;
       

            // Alarmfarben
            barChartConfig.LoLoAlarmColor = bars[0].ChartArea.AxisY.ValueLabels[0].Color;
            barChartConfig.LoAlarmColor = bars[0].ChartArea.AxisY.ValueLabels[1].Color;
            barChartConfig.HiAlarmColor = bars[0].ChartArea.AxisY.ValueLabels[2].Color;
            barChartConfig.HiHiAlarmColor = bars[0].ChartArea.AxisY.ValueLabels[3].Color;

            // Standardfarbe
            barChartConfig.StandardColor = StandardColor;

            // Standardfarbe bei ungültigen Signalen
            barChartConfig.ErrorColor = ErrorColor;

            TordeVel.ProgramConfig ProgConfig = new TordeVel.ProgramConfig();
            string szConfigFile;
            // The config file lies next to the program, and its name depends on the software type.
            szConfigFile = System.Windows.Forms.Application.StartupPath + "\\" + MSIFILES.CONFIG(CONSTANTS.GetSwType());
            // The bar chart data is only written when the file opens; otherwise nothing is saved.
            if (ProgConfig.Open(szConfigFile))
            {
                ProgConfig.AddOrChangeBarChartData(barChartConfig);
                ProgConfig.Update();
            }

            // Runs even when the write failed and reloads m_ConfigData by reference, so after a
            // save it holds the stored bar chart data.
            ProgConfig.Init(ref m_ConfigData, System.Windows.Forms.Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);
            ProgConfig.Close();
        }

        private void DemoTimer_Tick(object sender, EventArgs e)
        {
            // Stops the timer while all sixteen charts update, so the next 5000 ms interval counts
            // from the end of this update.
            DemoTimer.Enabled = false;

            for (int i = 0; i < dValues.Length; i++)
            {
                // Step per tick is 0.01 × (i + 1)²: bar 0 rises by 0.01, bar 3 by 0.16, bar 15 by
                // 2.56.
                dValues[i] += ((i + 1) * 0.01) * (i + 1);
                // Values wrap to 0 once they pass 100, the top of the Y axis.
                if (dValues[i] > 100)
                {
                    dValues[i] = 0;
                }
                CheckValuesForDisplaying(i, dValues[i]);
            }
            DemoTimer.Enabled = true;
        }


        #endregion

        #endregion

        private void BardiaForm_Load(object sender, EventArgs e)
        {
            // Saved settings apply only when both the font name and the name are non-empty;
            // otherwise the designer defaults stay. They go on C1BarChart before
            // GenerateBarDiagrams so every copy inherits them; the bar colours go to the fields
            // InitBars and the value display use.
            if (m_ConfigData.BarChartData.FontName!=null &&
                m_ConfigData.BarChartData.FontName.Trim() != "" &&
                m_ConfigData.BarChartData.szName != null &&
                m_ConfigData.BarChartData.szName.Trim() != "")
            {
                // Chart-Eigenschaften
                C1BarChart.BackColor = m_ConfigData.BarChartData.ChartBackColor;
                C1BarChart.BorderStyle = m_ConfigData.BarChartData.ChartBorder;
                C1BarChart.ChartArea.PlotArea.BackColor = m_ConfigData.BarChartData.PlotBackcolor;
                System.Drawing.FontStyle _style = FontStyle.Regular;
                // The saved flags are combined into one style; Bold and Italic together give Bold
                // | Italic.
                if (m_ConfigData.BarChartData.Bold) _style |= FontStyle.Bold;
                if (m_ConfigData.BarChartData.Italic) _style |= FontStyle.Italic;
                if (m_ConfigData.BarChartData.Strikeout) _style |= FontStyle.Strikeout;
                if (m_ConfigData.BarChartData.Underline) _style |= FontStyle.Underline;

                C1BarChart.Font = new System.Drawing.Font(m_ConfigData.BarChartData.FontName,
                                            m_ConfigData.BarChartData.FontSize,
                                            _style,
                                            m_ConfigData.BarChartData.FontUnit,
                                            m_ConfigData.BarChartData.GdiCharset,
                                            m_ConfigData.BarChartData.GdiVerticalFont);
                C1BarChart.Footer.Compass = m_ConfigData.BarChartData.FooterPosition;
                C1BarChart.Footer.Visible = m_ConfigData.BarChartData.FooterVisible;
                C1BarChart.Header.Compass = m_ConfigData.BarChartData.HeaderPosition;
                C1BarChart.Header.Visible = m_ConfigData.BarChartData.HeaderVisible;
                C1BarChart.Legend.Compass = m_ConfigData.BarChartData.LegendPosition;
                C1BarChart.Legend.Visible = m_ConfigData.BarChartData.LegendVisible;
                StandardColor = m_ConfigData.BarChartData.StandardColor;
                ErrorColor = m_ConfigData.BarChartData.ErrorColor;
                m_AlarmColors = new Color[] { m_ConfigData.BarChartData.LoLoAlarmColor, m_ConfigData.BarChartData.LoAlarmColor,
                                              m_ConfigData.BarChartData.HiAlarmColor, m_ConfigData.BarChartData.HiHiAlarmColor };
            }
            // Sixteen matches the size of dValues and the count Resize uses. The order matters:
            // charts must exist before InitBars, labels before InitBarProperties reads them, and
            // all of it before the timer writes values.
            GenerateBarDiagrams(16);
            InitBars(16);
            InitBarProperties();
            DemoTimer.Enabled = true;
        }

        private void BardiaForm_Resize(object sender, EventArgs e)
        {
            // Fits the grid to the new panel size; before Load, SizeBars returns because bars is
            // null.
            SizeBars(16);
        }
    }
}
