/*
 * Exposes the style of one series in the first chart group of a C1Chart as a set of properties.
 * Every getter and setter reads or writes the chart's series at m_LineIndex directly, holding no
 * state apart from the chart reference and that index. Attributes give each property resource ids
 * and a position from 0 to 6 in declaration order, and the class is tied to
 * PropertiesDeluxeTypeConverter. SymbolOutline is the only derived property, mapping a boolean
 * onto outline width and colour.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace TordeVel
{
    [TypeConverter(typeof(TordeVel.PropertiesDeluxeTypeConverter))]
    public class LineDiagramClass
    {
        C1.Win.C1Chart.C1Chart m_LineChart;
        int m_LineIndex;

        /// <summary>
        /// The index isn't checked here; every property indexes SeriesList with it, so it must lie
        /// within the series count whenever a property is used.
        /// </summary>
        public LineDiagramClass(C1.Win.C1Chart.C1Chart LineChart, int LineIndex)
        {
            m_LineChart = LineChart;
            m_LineIndex = LineIndex;
        }

        public void SetLineIndex(int LineIndex)
        {
            // An out-of-range index is ignored and the previous one kept: with three series,
            // SetLineIndex(3) or SetLineIndex(-1) leaves the index unchanged.
            if (LineIndex >= 0 && LineIndex < m_LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
                m_LineIndex = LineIndex;
        }
        

        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
                                            DisplayNameId = "LINECOLORPROP",
                                            DescriptionId = "LINECOLORPROPDESCR")]
        [TordeVel.PropertyOrder(0)]
        public Color LineColor
        {
            get
            {
                return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Color;
            }
            set
            {
                // Setters write into the chart's series itself, so there is no separate step to
                // apply a change.
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Color = value;
            }
        }

        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
                                            DisplayNameId = "LINEPATTERNPROP",
                                            DescriptionId = "LINEPATTERNPROPDESCR")]
        [TordeVel.PropertyOrder(1)]
        public C1.Win.C1Chart.LinePatternEnum LinePattern
        {
            get
            {
                return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Pattern;
            }
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Pattern = value;
            }
        }

        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
                                            DisplayNameId = "LINETHICKNPROP",
                                            DescriptionId = "LINETHICKNROPDESCR")]
        [TordeVel.PropertyOrder(2)]
        public int LineThickness
        {
            get
            {
                return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Thickness;
            }
            set
            {
                // Thickness and symbol size are passed through as given, with no range check here.
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].LineStyle.Thickness = value;
            }
        }
        

        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
                                            DisplayNameId = "SYMBOLCOLORPROP",
                                            DescriptionId = "SYMBOLCOLORPROPDESCR")]
        [TordeVel.PropertyOrder(3)]
        public Color SymbolColor
        {
            get
            {
                return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Color;
            }
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Color = value;
            }
        }
        

        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
        DisplayNameId = "SYMBOLSHAPEPROP", DescriptionId = "SYMBOLSHAPEROPDESCR")]
        [TordeVel.PropertyOrder(4)]
        public C1.Win.C1Chart.SymbolShapeEnum Symbol
        {
            get
            {
                return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Shape;
            }
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Shape = value;
            }
        }
        
        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
                                            DisplayNameId = "SYMBOLSIZEPROP",
                                            DescriptionId = "SYMBOLSIZEPROPDESCR")]
        [TordeVel.PropertyOrder(5)]
        public int SymbolSize
        {
            get
            {
                return m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Size;
            }
            set
            {
                m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Size = value;
            }
        }
               
        [TordeVel.PropertyOrder(6)]
        [TordeVel.GlobalizedProperty(CategoryId = "LINE_PROPERTIES",
                        DisplayNameId = "SYMBOLOUTLINEPROP",
                        DescriptionId = "SYMBOLOUTLINEPROPDESCR")]
        public Boolean SymbolOutline
        {
            get
            {
                // Reads true for any outline width above zero; for example, a width of 2 reads
                // true, and writing true afterwards resets it to 1.
                if (m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineWidth > 0) return true;
                return false;
            }
            set
            {
                if (value)
                {
                    // Turning the outline on uses width 1 and black, replacing any earlier outline
                    // colour.
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineWidth = 1;
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineColor = Color.Black;
                }
                else
                {
                    // Turning it off sets width 0 and copies the symbol colour into the outline
                    // colour, so outline and symbol share one colour.
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineWidth = 0;
                    m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.OutlineColor = 
                        m_LineChart.ChartGroups.Group0.ChartData.SeriesList[m_LineIndex].SymbolStyle.Color;
                }
            }
        }
    }
}
