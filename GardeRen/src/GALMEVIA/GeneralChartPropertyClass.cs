/*
 * Lets a property grid edit one C1Chart directly: each property reads and writes the wrapped
 * chart, so changes show at once and the class keeps no copy. PropertyOrder sets the order in the
 * grid, and GlobalizedPropertyAttribute gives resource ids for category, name and description. Of
 * all the setters, only the back colour one raises GeneralPropertyChanged, passing the chart
 * itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using TordeVel;
using C1.Win.C1Chart;


namespace GALMEVIA
{
    /// <summary>
    /// The type converter supplied here is what lets the grid apply the ordering and globalized
    /// attributes on the properties.
    /// </summary>
    [TypeConverter(typeof(TordeVel.PropertiesDeluxeTypeConverter))]
    public class GeneralChartPropertyClass
    {
        private C1.Win.C1Chart.C1Chart m_Chart;
        /// <summary>
        /// Raised only from the ChartBackcolor setter, after the colour is set; subscribers receive
        /// the wrapped chart.
        /// </summary>
        public event GeneralPropertyChangedHandler GeneralPropertyChanged;

        /// <summary>
        /// Every property dereferences this chart, so it must not be null.
        /// </summary>
        public GeneralChartPropertyClass(C1.Win.C1Chart.C1Chart chart)
        {
            this.m_Chart = chart;
        }
        #region local properties
        [PropertyOrder(0)]
        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTCOLORPROP",DescriptionId="CHARTCOLORPROPDESCR")]
        public System.Drawing.Color ChartBackcolor
        {
            get{return m_Chart.BackColor;}
            set
            {
                m_Chart.BackColor = value;
                // Without any subscriber, the colour is set and no event is raised.
                if(GeneralPropertyChanged != null)
                    GeneralPropertyChanged(m_Chart);
            }
        }

        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTBORDERPROP",DescriptionId="CHARTBORDERPROPDESCR")]
        [PropertyOrder(1)]
        public System.Windows.Forms.BorderStyle ChartBorderStyle
        {
            get { return m_Chart.BorderStyle; }
            set { m_Chart.BorderStyle = value; }
        }

        [PropertyOrder(2)]
        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTFONTPROP",DescriptionId="CHARTFONTPROPDESCR")]
        public System.Drawing.Font ChartFont
        {
            get { return m_Chart.Font; }
            // The font is also copied to both axes so their labels match the chart text.
            set{m_Chart.Font = value;
                m_Chart.ChartArea.AxisX.Font = value;
                m_Chart.ChartArea.AxisY.Font = value;}
        }

        [PropertyOrder(3)]
        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTFOOTERPROP",DescriptionId="CHARTFOOTERPROPDESCR")]
        public bool ChartFooterVisible
        {
            get { return m_Chart.Footer.Visible; }
            set { m_Chart.Footer.Visible = value; }
        }

        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTFOOTERPOS",DescriptionId="CHARTFOOTERPOSDESCR")]
        [PropertyOrder(4)]
        public C1.Win.C1Chart.CompassEnum ChartFooterCompass
        {
            get { return m_Chart.Footer.Compass; }
            set { m_Chart.Footer.Compass = value; }
        }

        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTHEADERPROP",DescriptionId="CHARTHEADERPROPDESCR")]
        [PropertyOrder(5)]
        public bool ChartHeaderVisible
        {
            get { return m_Chart.Header.Visible; }
            set { m_Chart.Header.Visible = value; }
        }

        [PropertyOrder(6)]
        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTHEADERPOS",DescriptionId="CHARTHEADERPOSDESCR")]
        public C1.Win.C1Chart.CompassEnum ChartHeaderCompass
        {
            get { return m_Chart.Header.Compass; }
            set { m_Chart.Header.Compass = value; }
        }

        [PropertyOrder(7)]
        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTLEGENDPROP",DescriptionId="CHARTLEGENDPROPDESCR")]
        public bool ChartLegendVisible
        {
            get { return m_Chart.Legend.Visible; }
            set { m_Chart.Legend.Visible = value; }
        }
        [PropertyOrder(8)]
        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTLEGENDPOS",DescriptionId="CHARTLEGENDPOSDESCR")]
        public C1.Win.C1Chart.CompassEnum ChartLegendCompass
        {
            get { return m_Chart.Legend.Compass; }
            set { m_Chart.Legend.Compass = value; }
        }

        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="CHARTPLOTBACKCOLOR",DescriptionId="CHARTPLOTCOLORDSCR")]
        [PropertyOrder(9)]
        public System.Drawing.Color ChartPlotAreaColor
        {
            get { return m_Chart.ChartArea.PlotArea.BackColor; }
            set { m_Chart.ChartArea.PlotArea.BackColor = value; }
        }

        [GlobalizedPropertyAttribute(CategoryId="CHART_PROPERTIES",DisplayNameId="HOLEIFERROR",DescriptionId="HOLEIFERRORDESCR")]
        [PropertyOrder(10)]
        public bool HoleIfError
        {
            // Reports true only when the hole marker is exactly Single.MaxValue; any other marker
            // reads as false.
            get { return (m_Chart.ChartGroups.Group0.ChartData.Hole== Single.MaxValue);}
            set 
            {
                // Turning the option off sets the hole marker to Single.MinValue, so a later read
                // reports false.
                if (value)
                    m_Chart.ChartGroups.Group0.ChartData.Hole = Single.MaxValue;
                else
                    m_Chart.ChartGroups.Group0.ChartData.Hole = Single.MinValue;
            }
        }

        #endregion
    }
}
