/*
 * Exposes the styling of one line series of a C1Chart as properties for a property grid. Each
 * property reads or writes the LineStyle or SymbolStyle of the series at m_LineIndex in the first
 * chart group's SeriesList, so nothing is cached and every change reaches the chart at once.
 * PropertyOrderAttribute fixes the display order from 0 to 6, and GlobalizedProperty supplies
 * resource ids for category, name and description. SetLineIndex points the same object at another
 * series of the same chart.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using TordeVel;
using C1.Win.C1Chart;

namespace GALMEVIA
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    class LineDiagramClass
    {
        /// <summary>
        /// Chart whose Group0 holds the series; the reference is shared with the caller, so edits
        /// here change the caller's chart.
        /// </summary>
        private C1.Win.C1Chart.C1Chart m_LineChart;
        /// <summary>
        /// Index into Group0's SeriesList used by every property; the constructor stores it as
        /// given, so it must already be a valid position in that list.
        /// </summary>
        private int m_LineIndex;

        public LineDiagramClass(C1.Win.C1Chart.C1Chart LineChart, int LineIndex)
        {
            m_LineChart = LineChart;
            m_LineIndex = LineIndex;
        }
        /// <summary>
        /// Any index outside 0 to SeriesList.Count - 1 is ignored and the previous series stays
        /// selected; with 3 series, both -1 and 3 leave m_LineIndex unchanged.
        /// </summary>
        public void SetLineIndex(int LineIndex)
        {
            if ((LineIndex >= 0) && (LineIndex < m_LineChart.ChartGroups.Group0.ChartData.SeriesList.Count))
                m_LineIndex = LineIndex;
        }
        /// <summary>
        /// Getters read the chart each time, so a grid refresh also shows changes made to the
        /// series elsewhere.
        /// </summary>
        [PropertyOrderAttribute(0)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "LINECOLORPROP", DescriptionId = "LINECOLORPROPDESCR")]
        public Color LineColor
        {
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Color = value;
            }
            get { return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Color; }
        }
        [PropertyOrderAttribute(1)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "LINEPATTERNPROP", DescriptionId = "LINEPATTERNPROPDESCR")]
        public C1.Win.C1Chart.LinePatternEnum LinePattern
        {
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Pattern = value;
            }
            get { return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Pattern; }
        }

        [PropertyOrderAttribute(2)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "LINETHICKNPROP", DescriptionId = "LINETHICKNROPDESCR")]
        public int LineThickness
        {
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Thickness = value;
            }
            get { return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Thickness; }
        }

        [PropertyOrderAttribute(3)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "SYMBOLCOLORPROP", DescriptionId = "SYMBOLCOLORPROPDESCR")]
        public Color SymbolColor
        {
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Color = value;
            }
            get { return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Color; }
        }
        [PropertyOrderAttribute(4)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "SYMBOLSHAPEPROP", DescriptionId = "SYMBOLSHAPEROPDESCR")]
        public C1.Win.C1Chart.SymbolShapeEnum Symbol
        {
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Shape = value;
            }
            get { return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Shape; }
        }

        [PropertyOrderAttribute(5)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "SYMBOLSIZEPROP", DescriptionId = "SYMBOLSIZEPROPDESCR")]
        public int SymbolSize
        {
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Size = value;
            }
            get { return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Size; }
        }

        /// <summary>
        /// On means a black outline of width 1; off means width 0 with the outline color set to the
        /// symbol's own color.
        /// </summary>
        [PropertyOrderAttribute(6)]
        [GlobalizedProperty(CategoryId = "LINE_PROPERTIES", DisplayNameId = "SYMBOLOUTLINEPROP", DescriptionId = "SYMBOLOUTLINEPROPDESCR")]
        public bool SymbolOutline
        {
            set
            {
                if (value)
                {
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineWidth = 1;
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineColor = Color.Black;
                }
                else
                {
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineWidth = 0;
                    // The symbol color is copied at the moment outlining is switched off; a later
                    // SymbolColor change does not update the outline color.
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineColor = m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Color;

                }
            }
            // Only the width is checked, so any outline wider than 0 counts as on, whatever its
            // color and wherever it was set.
            get
            {
                if (m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineWidth > 0)
                    return true;
                else
                    return false;
            }
        }
    }
}
