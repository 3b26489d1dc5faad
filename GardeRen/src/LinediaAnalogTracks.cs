/*
 * Lets the user edit how a C1Chart line diagram with up to 16 analog tracks and four alarm zones
 * looks, then writes those settings back to the program configuration file. The constructor builds
 * the controls and copies per-line settings from the passed MSICONFIGSTRUCT, using chart defaults
 * where none are stored. It styles each series through SetLineAttributs and applies the stored
 * chart-wide font, colors, header, footer and legend. Three radio buttons choose which wrapper
 * object the property grid edits: a general chart wrapper, a per-series LineDiagramClass, or the
 * shared AlarmPropertyClass pointed at one zone, while the two checked lists keep at most one item
 * checked and retarget the grid. The save button reads the current chart state back into
 * m_SingleLines and a LINECHARTCONFIG, stores them through ProgramConfig and hands m_ConfigData to
 * ProgramConfig.Init; the new button replaces all series with sample data.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;
using GALMEVIA;
using C1.Win.C1Chart;

#endregion

namespace GardeRen
{

	/// <summary>
	/// Dialog zur Konfiguration der Darstellung des Liniendiagramms für analoge Tracks
	/// </summary>
	public class LinediaAnalogTracks : System.Windows.Forms.Form
	{
        private const string cInfoLabel = "FloatingInfo";
        private const float hole_value = 3.4028235E+38f;
        /// <summary>
        /// One instance is created in the constructor and kept; the alarm handlers only change its
        /// zone index before giving it to the property grid.
        /// </summary>
        private GALMEVIA.AlarmPropertyClass m_AlarmProperty;
        /// <summary>
        /// Replaced by a new LineDiagramClass each time a track is chosen for editing.
        /// </summary>
        private TordeVel.LineDiagramClass m_LineProperty;
        private GALMEVIA.GeneralChartPropertyClass m_ChartProperty;
        private TordeVel.PELRAVELResources m_Res;
        /// <summary>
        /// The save handler assigns SingleLines into this and then passes it by reference to
        /// ProgramConfig.Init, so it may be replaced after a save.
        /// </summary>
        private TordeVel.MSICONFIGSTRUCT m_ConfigData;
        /// <summary>
        /// Overwritten by the constructor argument; passed on to AlarmPropertyClass and
        /// ProgramConfig.Init.
        /// </summary>
        private string m_CultureString = "de";

        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton newTrackLineButton;
		private System.Windows.Forms.ToolStripButton saveTrackLInesButton;
		private System.Windows.Forms.ToolStripMenuItem ResetLineMI;
		private System.Windows.Forms.ToolStripMenuItem SendSingleValueMI;
		private System.Windows.Forms.ToolStripMenuItem SendToAllValuesMI;
		private System.Collections.ArrayList valueText=new System.Collections.ArrayList(); //Stringliste 

		private System.Collections.ArrayList chartData=new System.Collections.ArrayList();
		private System.Collections.ArrayList ZoomData=new System.Collections.ArrayList();

        private System.Windows.Forms.CheckedListBox AlarmZoneselect;
        private DateTime dtLineMoved=DateTime.Now;

        private System.Windows.Forms.ToolStripMenuItem DontShowPropMI;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ShowItemPropertiesMI;
        private System.Windows.Forms.Timer CheckTimer;
        private System.Windows.Forms.ContextMenuStrip contextMenuTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ShowPropMI;
        private System.Collections.Hashtable m_NoDecimals=new System.Collections.Hashtable();
        private System.Windows.Forms.RadioButton propertyGeneralRBTN;
        private System.Windows.Forms.CheckedListBox lineSelect;
        public  C1.Win.C1Chart.C1Chart LineChart;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton propertyAlarmRBTN;
        private System.Windows.Forms.RadioButton propertyLineRBTN;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        public int UpdateRate=1000;
        public int DisplayIntv=10000;
        public short m_DiagramMode;
        public string m_X_Item="";
		#region Initialisierung


        /// <summary>
        /// Per-line settings, one entry per track; sized 16 to match the 16 entries in lineSelect,
        /// but the save handler replaces it with an array sized to the chart's current series
        /// count.
        /// </summary>
        private TordeVel.SINGLELINECONFIG[] m_SingleLines=new TordeVel.SINGLELINECONFIG[16];


		/// <summary>
		/// Konstruktor 
		/// </summary>
		public LinediaAnalogTracks(string CultureString, TordeVel.MSICONFIGSTRUCT ConfigData,TordeVel.PELRAVELResources Res)
		{
			#region InitializeConstructor
			// Must run first, since every later step reads or writes controls, and LineChart is
			// created and its PropBag loaded here.
			InitializeComponent();
            
			// An exception anywhere in the setup is shown in a message box, and the form still
			// opens with whatever was applied before the failure.
			try
			{
                m_CultureString = CultureString;
                m_ConfigData = ConfigData;
				m_Res=Res;

				// With a null resource object the designer texts stay and the track labels get no
				// resource prefix.
				if (m_Res!=null)
				{
					//Textoberflaeche anpassen
					m_Res.ChangeTextInForm(this);
				}

                // Four zones are appended; the code below and the save handler treat indexes 0 to
                // 3 as LoLo, Lo, Hi and HiHi.
                for (int i = 0; i < 4; i++)
                {
                    LineChart.ChartArea.PlotArea.AlarmZones.AddNewZone();
                }

                AlarmZonesCollection AlarmCollection = LineChart.ChartArea.PlotArea.AlarmZones;

                //Alarmzonen
                if ((m_ConfigData.SingleLines != null) && (m_ConfigData.SingleLines.Length > 0))
                {
                    // Colors and shapes for all four zones come only from the first configured
                    // line, and all four zones start hidden.
                    AlarmCollection[0].Visible = false;
                    AlarmCollection[0].BackColor = m_ConfigData.SingleLines[0].LoLoAlarmZoneColor;
                    AlarmCollection[0].Shape = m_ConfigData.SingleLines[0].LoLoAlarmZoneShape;
                    AlarmCollection[1].Visible = false;
                    AlarmCollection[1].BackColor = m_ConfigData.SingleLines[0].LoAlarmZoneColor;
                    AlarmCollection[1].Shape = m_ConfigData.SingleLines[0].LoAlarmZoneShape;
                    AlarmCollection[2].Visible = false;
                    AlarmCollection[2].BackColor = m_ConfigData.SingleLines[0].HiAlarmZoneColor;
                    AlarmCollection[2].Shape = m_ConfigData.SingleLines[0].HiAlarmZoneShape;
                    AlarmCollection[3].Visible = false;
                    AlarmCollection[3].BackColor = m_ConfigData.SingleLines[0].HiHiAlarmZoneColor;
                    AlarmCollection[3].Shape = m_ConfigData.SingleLines[0].HiHiAlarmZoneShape;
                }
                
                

                // The wrapper receives the live zone collection together with resources,
                // configuration and culture.
                m_AlarmProperty = new GALMEVIA.AlarmPropertyClass(AlarmCollection, m_Res, m_ConfigData, m_CultureString);
                m_ChartProperty = new GeneralChartPropertyClass(LineChart);
                // General chart properties are shown first, matching propertyGeneralRBTN, which
                // the designer sets checked.
                propertyGrid1.SelectedObject = m_ChartProperty;

                // Narrows the left panel from the designer's 232 to 200; both selection lists stay
                // hidden until the line or alarm option is chosen.
                splitContainer1.SplitterDistance = 200;
                lineSelect.Visible = false;
                AlarmZoneselect.Visible = false;
                // Fills all 16 slots: the configured entry is copied when one exists at that
                // index, otherwise defaults are built from chart series i. With 3 configured
                // lines, slots 0 to 2 are copied and 3 to 15 take defaults.
                for (int i = 0; i < m_SingleLines.Length; i++)
                {
                    if ((m_ConfigData.SingleLines != null) && (m_ConfigData.SingleLines.Length > i))
                    {
                        m_SingleLines[i] = m_ConfigData.SingleLines[i];
                    }
                    else
                    {
                        m_SingleLines[i] = new SINGLELINECONFIG();
                        // Default line and symbol styles are read from the existing series, so the
                        // chart must hold at least as many series as there are slots to default.
                        m_SingleLines[i].LineColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color;
                        m_SingleLines[i].LinePattern = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Pattern;
                        m_SingleLines[i].LineThickness = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Thickness;
                        m_SingleLines[i].SymbolColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Color;
                        m_SingleLines[i].SymbolShape = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape;
                        m_SingleLines[i].SymbolSize = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Size;
                        // Any positive outline width counts as an outline; the width value itself
                        // is not kept.
                        if (LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth > 0)
                        {
                            m_SingleLines[i].SymbolOutline = true;
                        }
                        else
                        {
                            m_SingleLines[i].SymbolOutline = false;
                        }
                        // Only the first default line marks its four alarm zones visible; the
                        // colors run blue, light blue, deep pink and red from LoLo to HiHi.
                        m_SingleLines[i].LoLoAlarmZoneVisible=(i==0 ? true : false);
                        m_SingleLines[i].LoLoAlarmZoneColor=Color.Blue;
                        m_SingleLines[i].LoLoAlarmZoneShape=AlarmZoneShapeEnum.Rectangle;
                        m_SingleLines[i].LoAlarmZoneVisible=(i==0 ? true : false);
                        m_SingleLines[i].LoAlarmZoneColor=Color.LightBlue;
                        m_SingleLines[i].LoAlarmZoneShape=AlarmZoneShapeEnum.Rectangle;
                        m_SingleLines[i].HiAlarmZoneVisible=(i==0 ? true : false);
                        m_SingleLines[i].HiAlarmZoneColor=Color.DeepPink;
                        m_SingleLines[i].HiAlarmZoneShape=AlarmZoneShapeEnum.Rectangle;
                        m_SingleLines[i].HiHiAlarmZoneVisible=(i==0 ? true : false);
                        m_SingleLines[i].HiHiAlarmZoneColor=Color.Red;
                        m_SingleLines[i].HiHiAlarmZoneShape=AlarmZoneShapeEnum.Rectangle;
                    }
                }


                // Styles each existing series from the configured line with the same index;
                // SetLineAttributs returns without change when no configured line exists, leaving
                // the chart's own style.
                for (int i = 0; i < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
                {
                    // One-based track number for the label, so series 0 becomes the TRACK resource
                    // text followed by "1" and series 15 ends in "16".
                    int Nr=i+1;
                    SetLineAttributs(0, i, i);
                    
// Tracks Nummeriert nach ihrer Position
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label = (m_Res != null ? m_Res.GetString("TRACK") : "") + Nr.ToString("#0");
                }

				//Chart konfigurieren
                LineChart.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                // Chart-wide settings come from LineChartData; these are the same fields the save
                // handler writes back.
                LineChart.BorderStyle=m_ConfigData.LineChartData.ChartBorder;
                LineChart.ChartArea.PlotArea.BackColor = m_ConfigData.LineChartData.PlotBackcolor;
                // Starts from Regular and ORs in each stored flag, e.g. Bold and Underline set
                // gives Bold | Underline.
                FontStyle style = FontStyle.Regular;
                if (m_ConfigData.LineChartData.Bold) style |= FontStyle.Bold;
                if (m_ConfigData.LineChartData.Italic) style |= FontStyle.Italic;
                if (m_ConfigData.LineChartData.Strikeout) style |= FontStyle.Strikeout;
                if (m_ConfigData.LineChartData.Underline) style |= FontStyle.Underline;
                // Builds the font from the stored name, size, unit, charset and vertical flag,
                // which are the same Font properties the save handler reads.
                LineChart.Font = new Font(m_ConfigData.LineChartData.FontName, m_ConfigData.LineChartData.FontSize, style, m_ConfigData.LineChartData.FontUnit, m_ConfigData.LineChartData.GdiCharset, m_ConfigData.LineChartData.GdiVerticalFont);
                LineChart.Footer.Compass = m_ConfigData.LineChartData.FooterPosition;
                LineChart.Footer.Visible = m_ConfigData.LineChartData.FooterVisible;
                LineChart.Header.Compass = m_ConfigData.LineChartData.HeaderPosition;
                LineChart.Header.Visible = m_ConfigData.LineChartData.HeaderVisible;
                LineChart.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                LineChart.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;

				}
			catch(Exception ex)
			{
				// Without resources the caption is empty.
				MessageBox.Show(ex.Message,(m_Res != null ? m_Res.GetString("ERROR") : ""),MessageBoxButtons.OK,MessageBoxIcon.Error);
			}

			#endregion InitializeConstructor
		}

        /// <summary>
        /// Copies line and symbol style from configured line lineNo onto series number series of
        /// chart group grp, 0 or 1; any other grp does nothing. It returns at once when the
        /// configuration has no lines or lineNo is past its end, and skips a series index past the
        /// group's series count. It reads m_ConfigData.SingleLines, not the m_SingleLines array.
        /// </summary>
        private void SetLineAttributs(int grp, int series, int lineNo)
        {
            if ((m_ConfigData.SingleLines == null) || (lineNo >= m_ConfigData.SingleLines.Length)) return;
            if (grp == 0)
            {
                if (series < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
                {
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;

                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
                    // With outline on, the symbol gets a black outline of width 1; with it off,
                    // the width is 0 and the outline color is set to the symbol color.
                    if (m_ConfigData.SingleLines[lineNo].SymbolOutline)
                    {
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 1;
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor = Color.Black;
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
                // Same mapping as for group 0, applied to the second chart group.
                if (series < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
                {
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;

                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
                    LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
                    if (m_ConfigData.SingleLines[lineNo].SymbolOutline)
                    {
                        LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 1;
                        LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor = Color.Black;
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
        /// CheckedChanged fires both for the button being checked and for the one being unchecked,
        /// so only the newly checked button acts. A fresh GeneralChartPropertyClass is built around
        /// LineChart each time.
        /// </summary>
        private void propertyGeneralRBTN_CheckedChanged(object sender, EventArgs e)
        {
            if (propertyGeneralRBTN.Checked)
            {
                lineSelect.Visible = false;
                AlarmZoneselect.Visible = false;
                m_ChartProperty = new GeneralChartPropertyClass(LineChart);
                propertyGrid1.SelectedObject = m_ChartProperty;
            }
        }

        /// <summary>
        /// Edits the first checked track in lineSelect, or track 0 when none is checked; that index
        /// is passed to LineDiagramClass as the series number.
        /// </summary>
        private void propertyLineRBTN_CheckedChanged(object sender, EventArgs e)
        {
            int Series = 0;

            if (propertyLineRBTN.Checked)
            {
                lineSelect.Visible = true;
                AlarmZoneselect.Visible = false;
                for (int i = 0; i < lineSelect.Items.Count; i++)
                {
                    if (lineSelect.GetItemCheckState(i) == CheckState.Checked)
                    {
                        Series = i;
                        break;
                    }
                }

                m_LineProperty = new TordeVel.LineDiagramClass(LineChart,Series);
                propertyGrid1.SelectedObject = m_LineProperty;
            }
        }

        /// <summary>
        /// Picks the first checked zone, or zone 0 when none is checked, and gives the grid the
        /// alarm wrapper only when that index exists in the zone collection; otherwise the grid
        /// keeps its previous object.
        /// </summary>
        private void propertyAlarmRBTN_CheckedChanged(object sender, EventArgs e)
        {
            int Zone = 0;

            if (propertyAlarmRBTN.Checked)
            {
                lineSelect.Visible = false;
                AlarmZoneselect.Visible = true;
                AlarmZonesCollection alarmCollection = LineChart.ChartArea.PlotArea.AlarmZones;
                for (int i = 0; i < AlarmZoneselect.Items.Count; i++)
                {
                    if (AlarmZoneselect.GetItemCheckState(i) == CheckState.Checked)
                    {
                        Zone = i;
                        break;
                    }
                }
                if (Zone >= 0 && Zone < alarmCollection.Count)
                {
                    m_AlarmProperty.SetZoneIndex(Zone);
                    propertyGrid1.SelectedObject = m_AlarmProperty;
                }
            }
        }

        /// <summary>
        /// ItemCheck is raised before the item's state changes, so e.NewValue is the state being
        /// set. Checking one item unchecks every other, keeping at most one checked; those
        /// SetItemCheckState calls raise ItemCheck again with NewValue Unchecked, which fails the
        /// Checked test and so does nothing more.
        /// </summary>
        private void lineSelect_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.Index < 0) return;
            if (e.NewValue == CheckState.Checked)
            {
                for (int i = 0; i < lineSelect.Items.Count; i++)
                {
                    if (i != e.Index) lineSelect.SetItemCheckState(i, CheckState.Unchecked);
                }


                // The item index is used directly as the series index, e.g. checking the third
                // entry edits series 2.
                if (propertyLineRBTN.Checked)
                {
                    m_LineProperty = new TordeVel.LineDiagramClass(LineChart,e.Index);
                    propertyGrid1.SelectedObject = m_LineProperty;
                }
                else if (propertyAlarmRBTN.Checked)
                {
                    // The track index is range-checked against the zone collection before it is
                    // used as a zone index, so with four zones only the first four tracks select a
                    // zone.
                    AlarmZonesCollection alarmCollection = LineChart.ChartArea.PlotArea.AlarmZones;
                    if (e.Index >= 0 && e.Index < alarmCollection.Count)
                    {
                        m_AlarmProperty.SetZoneIndex(e.Index);
                        propertyGrid1.SelectedObject = m_AlarmProperty;
                    }
                }
            }
        }

        /// <summary>
        /// Same single-selection rule as lineSelect; the zone index reaches the alarm wrapper only
        /// while the alarm option is active and the index lies inside the zone collection.
        /// </summary>
        private void AlarmZoneselect_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.Index < 0) return;
            if (e.NewValue == CheckState.Checked)
            {
                for (int i = 0; i < AlarmZoneselect.Items.Count; i++)
                {
                    if (i != e.Index) AlarmZoneselect.SetItemCheckState(i, CheckState.Unchecked);
                }

                if (propertyAlarmRBTN.Checked)
                {
                    AlarmZonesCollection alarmCollection = LineChart.ChartArea.PlotArea.AlarmZones;
                    if (e.Index >= 0 && e.Index < alarmCollection.Count)
                    {
                        m_AlarmProperty.SetZoneIndex(e.Index);
                        propertyGrid1.SelectedObject = m_AlarmProperty;
                    }
                }
            }
        }

		#endregion Initialisierung


		#region Toolbuttons


		/// <summary>
		/// Collects the current chart state into configuration records and writes them to the
		/// program configuration file. An error at any step ends in a message box, and the steps
		/// before the failure stay done.
		/// </summary>
		private void speichernToolStripButton_Click(object sender, System.EventArgs e)
		{
			try
			{
                // The new array is sized to the chart's current series count, so after the new
                // button it holds 16 entries whatever its length was before.
                int Count = LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
                m_SingleLines = new SINGLELINECONFIG[Count];
                for (int i = 0; i < Count; i++)
                {
                    m_SingleLines[i]=new SINGLELINECONFIG();
                    // Every line record, and the chart record below, carries the configuration's
                    // szName.
                    m_SingleLines[i].szName = m_ConfigData.CnfData.szName;
                    m_SingleLines[i].LineColor=LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color;
                    m_SingleLines[i].LinePattern=LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Pattern;
                    m_SingleLines[i].LineThickness=LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Thickness;
                    m_SingleLines[i].SymbolColor=LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Color;
                    m_SingleLines[i].SymbolShape=LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape;
                    m_SingleLines[i].SymbolSize=LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Size;
                    if (LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth > 0)
                        m_SingleLines[i].SymbolOutline = true;
                    else
                        m_SingleLines[i].SymbolOutline = false;

                    AlarmZonesCollection AlarmCollection = LineChart.ChartArea.PlotArea.AlarmZones;
                    if (AlarmCollection.Count>0)
                    {
                        m_SingleLines[i].LoLoAlarmZoneVisible = (i == 0 ? AlarmCollection[0].Visible : false);
                        m_SingleLines[i].LoLoAlarmZoneColor = AlarmCollection[0].BackColor;
                        m_SingleLines[i].LoLoAlarmZoneShape = AlarmCollection[0].Shape;
                    }
                    if (AlarmCollection.Count > 1)
                    {
                        m_SingleLines[i].LoAlarmZoneVisible = (i == 0 ? AlarmCollection[1].Visible : false);
                        m_SingleLines[i].LoAlarmZoneColor = AlarmCollection[1].BackColor;
                        m_SingleLines[i].LoAlarmZoneShape = AlarmCollection[1].Shape;
                    }
                    if (AlarmCollection.Count > 2)
                    {
                        m_SingleLines[i].HiAlarmZoneVisible = (i == 0 ? AlarmCollection[2].Visible : false);
                        m_SingleLines[i].HiAlarmZoneColor = AlarmCollection[2].BackColor;
                        m_SingleLines[i].HiAlarmZoneShape = AlarmCollection[2].Shape;
                    }
                    if (AlarmCollection.Count > 3)
                    {
                        m_SingleLines[i].HiHiAlarmZoneVisible = (i == 0 ? AlarmCollection[3].Visible : false);
                        m_SingleLines[i].HiHiAlarmZoneColor = AlarmCollection[3].BackColor;
                        m_SingleLines[i].HiHiAlarmZoneShape = AlarmCollection[3].Shape;
                    }

                }
                // Updates the in-memory configuration before the file write, so SetLineAttributs
                // sees these lines even if writing fails.
                m_ConfigData.SingleLines = m_SingleLines;

                TordeVel.LINECHARTCONFIG LineChartData=new TordeVel.LINECHARTCONFIG();
                LineChartData.szName = m_ConfigData.CnfData.szName;
                LineChartData.ChartBackColor = LineChart.BackColor;
                LineChartData.ChartBorder = LineChart.BorderStyle;
                LineChartData.PlotBackcolor = LineChart.ChartArea.PlotArea.BackColor;
                LineChartData.FontName = LineChart.Font.Name;
                LineChartData.FontSize = LineChart.Font.Size;
                LineChartData.FontUnit = LineChart.Font.Unit;
                LineChartData.Bold = LineChart.Font.Bold;
                LineChartData.Italic = LineChart.Font.Italic;
                LineChartData.Strikeout = LineChart.Font.Strikeout;
                LineChartData.Underline = LineChart.Font.Underline;
                LineChartData.GdiCharset = LineChart.Font.GdiCharSet;
                LineChartData.GdiVerticalFont = LineChart.Font.GdiVerticalFont;
                LineChartData.FooterPosition = LineChart.Footer.Compass;
                LineChartData.FooterVisible = LineChart.Footer.Visible;
                LineChartData.HeaderPosition = LineChart.Header.Compass;
                LineChartData.HeaderVisible = LineChart.Header.Visible;
                LineChartData.LegendPosition = LineChart.Legend.Compass;
                LineChartData.LegendVisible = LineChart.Legend.Visible;


                // The file path is the startup folder plus the MSIFILES.CONFIG name for the
                // software type returned by CONSTANTS.GetSwType.
                TordeVel.ProgramConfig ProgrConfig = new TordeVel.ProgramConfig();
                String CfgPath = System.Windows.Forms.Application.StartupPath + "\\" + MSIFILES.CONFIG(CONSTANTS.GetSwType());
                // If Open fails nothing is written, but Init and Close still run.
                if (ProgrConfig.Open(CfgPath))
                {
                    ProgrConfig.AddOrChangeLineChartData(LineChartData, m_SingleLines);
                    ProgrConfig.Update();
                }
                // Init receives m_ConfigData by reference along with the startup path, software
                // type and culture, so it can replace the configuration after the write.
                ProgrConfig.Init(ref m_ConfigData, Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);
                ProgrConfig.Close();

			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,m_Res.GetString("ERROR"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			}

		}


		
		/// <summary>
		/// This replaces all series with 16 sample tracks. Each has five points at X = 1 to 5 and a
		/// flat Y of 1.5 + j, so the third track (j = 2) lies at 3.5. SetLineAttributs styles the
		/// new series from the configuration.
		/// </summary>
		private void neuToolStripButton_Click(object sender, System.EventArgs e)
		{

			// Clearing first makes the new series take indexes 0 to 15, so j addresses both the
			// series just added and configured line j.
			try
			{
                LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
                double X=0.0;
                int LineNr=1;
                for(int j=0; j<16; j++)
                {
                    LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    // LineNr runs one ahead of j, giving labels ending in 1 to 16.
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[j].Label=m_Res.GetString("TRACK")+(LineNr).ToString("#0");
                    SetLineAttributs(0, j, j);
                    LineNr++;
                    // X takes 1, 2, 3, 4 and 5; the loop stops when it reaches 6.
                    for(X=1.0; X < 6.0; X++)
                    {
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[j].X.Add(X);
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[j].Y.Add(1.5+j);
                    }
                }
					
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,m_Res.GetString("ERROR"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		#endregion Toolbuttons



        #region Dispose


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The timer and the two context menus were registered with components in
			// InitializeComponent, and they are released here when disposing is true.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion Dispose

		#region Codegenerierter Code

		/// <summary>
		/// Designer-generated layout: a toolbar on top, a left panel holding the option group,
		/// track list, zone list, label and property grid, and the chart on the right. It wires the
		/// two toolbar buttons, the three radio buttons and the two checked lists to the handlers
		/// above; the context menu items get no handlers here. Tags of the form Res=KEY sit on the
		/// form and on several controls, and the constructor calls m_Res.ChangeTextInForm after
		/// this method returns.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(LinediaAnalogTracks));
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
            this.toolStrip1.Location = new System.Drawing.Point(0,0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1066,25);
            this.toolStrip1.TabIndex = 17;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // newTrackLineButton
            // 
            this.newTrackLineButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newTrackLineButton.Image = ((System.Drawing.Image)(resources.GetObject("newTrackLineButton.Image")));
            this.newTrackLineButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newTrackLineButton.Name = "newTrackLineButton";
            this.newTrackLineButton.Size = new System.Drawing.Size(23,22);
            this.newTrackLineButton.Text = "&Neu";
            this.newTrackLineButton.Click += new System.EventHandler(this.neuToolStripButton_Click);
            // 
            // saveTrackLInesButton
            // 
            this.saveTrackLInesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveTrackLInesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveTrackLInesButton.Image")));
            this.saveTrackLInesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveTrackLInesButton.Name = "saveTrackLInesButton";
            this.saveTrackLInesButton.Size = new System.Drawing.Size(23,22);
            this.saveTrackLInesButton.Text = "&Speichern";
            this.saveTrackLInesButton.Click += new System.EventHandler(this.speichernToolStripButton_Click);
            // 
            // ResetLineMI
            // 
            this.ResetLineMI.Name = "ResetLineMI";
            this.ResetLineMI.Size = new System.Drawing.Size(190,22);
            this.ResetLineMI.Text = "Reset Line";
            // 
            // SendSingleValueMI
            // 
            this.SendSingleValueMI.Name = "SendSingleValueMI";
            this.SendSingleValueMI.Size = new System.Drawing.Size(163,22);
            this.SendSingleValueMI.Text = "Send Value";
            // 
            // SendToAllValuesMI
            // 
            this.SendToAllValuesMI.Name = "SendToAllValuesMI";
            this.SendToAllValuesMI.Size = new System.Drawing.Size(163,22);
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
            this.AlarmZoneselect.Location = new System.Drawing.Point(0,194);
            this.AlarmZoneselect.Name = "AlarmZoneselect";
            this.AlarmZoneselect.Size = new System.Drawing.Size(232,64);
            this.AlarmZoneselect.TabIndex = 17;
            this.AlarmZoneselect.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.AlarmZoneselect_ItemCheck);
            // 
            // DontShowPropMI
            // 
            this.DontShowPropMI.Name = "DontShowPropMI";
            this.DontShowPropMI.Size = new System.Drawing.Size(190,22);
            this.DontShowPropMI.Text = "Don\'t show Properties";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(187,6);
            // 
            // ShowItemPropertiesMI
            // 
            this.ShowItemPropertiesMI.Name = "ShowItemPropertiesMI";
            this.ShowItemPropertiesMI.Size = new System.Drawing.Size(163,22);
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
            this.contextMenuTable.Size = new System.Drawing.Size(164,76);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(160,6);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0,320);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(232,337);
            this.propertyGrid1.TabIndex = 19;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0,258);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232,62);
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
            this.contextMenuStrip1.Size = new System.Drawing.Size(191,76);
            // 
            // ShowPropMI
            // 
            this.ShowPropMI.Name = "ShowPropMI";
            this.ShowPropMI.Size = new System.Drawing.Size(190,22);
            this.ShowPropMI.Text = "Show Properties";
            // 
            // propertyGeneralRBTN
            // 
            this.propertyGeneralRBTN.AutoSize = true;
            this.propertyGeneralRBTN.Checked = true;
            this.propertyGeneralRBTN.Location = new System.Drawing.Point(12,19);
            this.propertyGeneralRBTN.Name = "propertyGeneralRBTN";
            this.propertyGeneralRBTN.Size = new System.Drawing.Size(145,17);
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
            this.lineSelect.Location = new System.Drawing.Point(0,100);
            this.lineSelect.Name = "lineSelect";
            this.lineSelect.Size = new System.Drawing.Size(232,94);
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
            this.LineChart.Location = new System.Drawing.Point(0,0);
            this.LineChart.Name = "LineChart";
            this.LineChart.PropBag = resources.GetString("LineChart.PropBag");
            this.LineChart.Size = new System.Drawing.Size(830,618);
            this.LineChart.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.propertyAlarmRBTN);
            this.groupBox1.Controls.Add(this.propertyLineRBTN);
            this.groupBox1.Controls.Add(this.propertyGeneralRBTN);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0,0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(232,100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Res=LINEDIA_OPTIONS";
            this.groupBox1.Text = "Optionen";
            // 
            // propertyAlarmRBTN
            // 
            this.propertyAlarmRBTN.AutoSize = true;
            this.propertyAlarmRBTN.Location = new System.Drawing.Point(12,65);
            this.propertyAlarmRBTN.Name = "propertyAlarmRBTN";
            this.propertyAlarmRBTN.Size = new System.Drawing.Size(151,17);
            this.propertyAlarmRBTN.TabIndex = 2;
            this.propertyAlarmRBTN.Tag = "Res=ALARMPROPERTY";
            this.propertyAlarmRBTN.Text = "Alarmzonen Eigenschaften";
            this.propertyAlarmRBTN.UseVisualStyleBackColor = true;
            this.propertyAlarmRBTN.Visible = false;
            this.propertyAlarmRBTN.CheckedChanged += new System.EventHandler(this.propertyAlarmRBTN_CheckedChanged);
            // 
            // propertyLineRBTN
            // 
            this.propertyLineRBTN.AutoSize = true;
            this.propertyLineRBTN.Location = new System.Drawing.Point(12,42);
            this.propertyLineRBTN.Name = "propertyLineRBTN";
            this.propertyLineRBTN.Size = new System.Drawing.Size(130,17);
            this.propertyLineRBTN.TabIndex = 1;
            this.propertyLineRBTN.Tag = "Res=LINEPROPERTY";
            this.propertyLineRBTN.Text = "Linien-  Eigenschaften";
            this.propertyLineRBTN.UseVisualStyleBackColor = true;
            this.propertyLineRBTN.CheckedChanged += new System.EventHandler(this.propertyLineRBTN_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0,25);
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
            this.splitContainer1.Size = new System.Drawing.Size(1066,657);
            this.splitContainer1.SplitterDistance = 232;
            this.splitContainer1.TabIndex = 20;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0,0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.LineChart);
            this.splitContainer2.Panel2MinSize = 4;
            this.splitContainer2.Size = new System.Drawing.Size(830,657);
            this.splitContainer2.SplitterDistance = 618;
            this.splitContainer2.TabIndex = 0;
            // 
            // LinediaAnalogTracks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F,13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1066,682);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "LinediaAnalogTracks";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=LINEDIAANALOGTRACKS";
            this.Text = "Line Analog Tracks";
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
			#endregion Codegenerierter Code
		}
}
