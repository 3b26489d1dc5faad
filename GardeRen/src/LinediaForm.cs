/*
 * Shows a configurable line chart in a form and lets the user edit its appearance through a
 * property grid. The constructor copies stored configuration into the chart's four alarm zones, a
 * 16-entry line array and the chart-wide font, header, footer and legend settings;
 * SetLineAttributs then pushes stored line styles onto each series. Three radio buttons pick
 * whether the grid edits general chart, line or alarm zone properties, and two checked lists
 * choose which line or zone, each acting as a single-choice list. The save button reads styles
 * back from the chart into configuration records, writes them to the program's configuration file
 * and reloads m_ConfigData, while the new button replaces the series with 32 demonstration lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.C1Excel;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using TordeVel;

namespace GardeRen
{
	public class LinediaForm : Form
	{
		#region member variables
		private const string cInfoLabel = "FloatingInfo";
		/// <summary>
		/// Marker for line breaks: the constructor sets the chart's Hole to this value when
		/// HoleIfError is set (Single.MinValue otherwise), and saving recovers HoleIfError by
		/// comparing Hole against it.
		/// </summary>
		private const float hole_value = Single.MaxValue;

		/// <summary>
		/// Replaced by the constructor argument and later passed to the alarm zone property object
		/// and to config.Init when the configuration is reloaded.
		/// </summary>
		private string m_CultureString = "de";

		/// <summary>
		/// Objects shown in propertyGrid1, one per radio button mode; the line and general objects
		/// are rebuilt on every selection, the alarm object is created once and only has its zone
		/// index moved.
		/// </summary>
		private GALMEVIA.AlarmPropertyClass m_AlarmProperty;
		private LineDiagramClass m_LineProperty;
		private GALMEVIA.GeneralChartPropertyClass m_ChartProperty;

		private PELRAVELResources m_Res;
		/// <summary>
		/// Filled by the constructor; saving replaces its SingleLines array and then reloads the
		/// whole structure through config.Init by reference.
		/// </summary>
		private MSICONFIGSTRUCT m_ConfigData;

		ArrayList valueText = new ArrayList();
		ArrayList chartData = new ArrayList();
		ArrayList ZoomData = new ArrayList();

		DateTime dtLineMoved = System.DateTime.Now;

		Hashtable m_NoDecimals = new Hashtable();

		public int UpdateRate = 1000;
		public int DisplayIntv = 10000;
		public short m_DiagramMode;
		public string m_X_Item = "";

		/// <summary>
		/// Sized 16 at construction, but the save handler reallocates it to the current number of
		/// series in chart group 0.
		/// </summary>
		SINGLELINECONFIG[] m_SingleLines = new SINGLELINECONFIG[16];

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton newLinesButton;
		private System.Windows.Forms.ToolStripButton saveLinesButton;
		private System.Windows.Forms.ToolStripMenuItem ResetLineMI;
		private System.Windows.Forms.ToolStripMenuItem SendSingleValueMI;
		private System.Windows.Forms.ToolStripMenuItem SendToAllValuesMI;
		private System.Windows.Forms.CheckedListBox AlarmZoneselect;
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
		private System.Windows.Forms.RadioButton propertyGeneralRBTN;
		private System.Windows.Forms.CheckedListBox lineSelect;
		public C1.Win.C1Chart.C1Chart LineChart;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton propertyAlarmRBTN;
		private System.Windows.Forms.RadioButton propertyLineRBTN;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		#endregion																//
		#region init
		/// <summary>
		/// InitializeComponent must run first because every later step reads or writes LineChart
		/// and the side panel controls. Any exception in the setup stops the remaining steps and is
		/// shown in an error message box, leaving the chart partly configured.
		/// </summary>
		public LinediaForm(string CultureString, MSICONFIGSTRUCT ConfigData, PELRAVELResources Res) 
		{
			InitializeComponent();
			try
			{
				m_CultureString = CultureString;
				m_ConfigData = ConfigData;
				m_Res= Res;
				if (m_Res != null)
				{
					m_Res.ChangeTextInForm(this);
				}
				// Add 4 Alarm Zones
				for (int i = 0; i < 4; i++)
				{
					// Four zones are appended and then used by index: 0 = LoLo, 1 = Lo, 2 = Hi, 3
					// = HiHi, the same mapping the save handler uses.
					LineChart.ChartArea.PlotArea.AlarmZones.AddNewZone();
				}
				// init Alarm Zones mit werten aus der Datenbank.
				AlarmZonesCollection zones = LineChart.ChartArea.PlotArea.AlarmZones;
				// Zone appearance is taken from the first configured line only; without any
				// configured lines the zones keep the chart's defaults.
				if (m_ConfigData.SingleLines != null && m_ConfigData.SingleLines.Length > 0)
				{
					zones[0].Visible = m_ConfigData.SingleLines[0].LoLoAlarmZoneVisible;
					zones[0].BackColor = m_ConfigData.SingleLines[0].LoLoAlarmZoneColor;
					zones[0].Shape = m_ConfigData.SingleLines[0].LoLoAlarmZoneShape;
					zones[1].Visible = m_ConfigData.SingleLines[0].LoAlarmZoneVisible;
					zones[1].BackColor = m_ConfigData.SingleLines[0].LoAlarmZoneColor;
					zones[1].Shape = m_ConfigData.SingleLines[0].LoAlarmZoneShape;
					zones[2].Visible = m_ConfigData.SingleLines[0].HiAlarmZoneVisible;
					zones[2].BackColor = m_ConfigData.SingleLines[0].HiAlarmZoneColor;
					zones[2].Shape = m_ConfigData.SingleLines[0].HiAlarmZoneShape;
					zones[3].Visible = m_ConfigData.SingleLines[0].HiHiAlarmZoneVisible;
					zones[3].BackColor = m_ConfigData.SingleLines[0].HiHiAlarmZoneColor;
					zones[3].Shape = m_ConfigData.SingleLines[0].HiHiAlarmZoneShape;
				}
				// Create Alarm Zone Propertie class copy
				m_AlarmProperty = new GALMEVIA.AlarmPropertyClass(zones, m_Res, m_ConfigData, m_CultureString);
				// Create Chart Property Class
				m_ChartProperty = new GALMEVIA.GeneralChartPropertyClass(LineChart);
				// Display General Chart properties
				propertyGrid1.SelectedObject = m_ChartProperty;
				// Overrides the designer width of 232 for the left property panel; both selection
				// lists stay hidden until their radio button is checked.
				splitContainer1.SplitterDistance = 200;
				lineSelect.Visible = false;
				AlarmZoneselect.Visible = false;
				// init line chart data
				for (int i = 0; i < m_SingleLines.Length; i++)
				{
					// Copy data from database into single line data
					if (m_ConfigData.SingleLines != null && m_ConfigData.SingleLines.Length > i)
					{
						m_SingleLines[i] = m_ConfigData.SingleLines[i];
					}
					else
					{
						//
						// In case no data is availeabe fill a default set
						//
						m_SingleLines[i] = new SINGLELINECONFIG();
						// Default entries copy the current look of series i, so the chart must
						// have a series at every index not covered by the configuration, otherwise
						// the exception ends the constructor in the catch block.
						m_SingleLines[i].LineColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color;
						m_SingleLines[i].LinePattern = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Pattern;
						m_SingleLines[i].LineThickness = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Thickness;
						m_SingleLines[i].SymbolColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Color;
						m_SingleLines[i].SymbolShape = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape;
						m_SingleLines[i].SymbolSize = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Size;
						// The outline flag is derived from the width, matching SetLineAttributs,
						// which writes width 1 for true and 0 for false.
						if (LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth > 0)
						{
							m_SingleLines[i].SymbolOutline = true;
						}
						else
						{
							m_SingleLines[i].SymbolOutline = false;
						}
						
						// Display alarm zones for 1st line only
						m_SingleLines[i].LoLoAlarmZoneVisible =  i==0?true:false;
						m_SingleLines[i].LoLoAlarmZoneColor = System.Drawing.Color.Blue;
						m_SingleLines[i].LoLoAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
						m_SingleLines[i].LoAlarmZoneVisible = i==0?true:false;
						m_SingleLines[i].LoAlarmZoneColor = System.Drawing.Color.LightBlue;
						m_SingleLines[i].LoAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
						m_SingleLines[i].HiAlarmZoneVisible = i==0?true:false;
						m_SingleLines[i].HiAlarmZoneColor = System.Drawing.Color.DeepPink;
						m_SingleLines[i].HiAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
						m_SingleLines[i].HiHiAlarmZoneVisible = i==0?true:false;
						m_SingleLines[i].HiHiAlarmZoneColor = System.Drawing.Color.Red;
						m_SingleLines[i].HiHiAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
					}
				}
				// Set line attributes to chart
				for (int j = 0; j < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; j++)
				{
					// Series j of group 0 takes configured line j; SetLineAttributs reads
					// m_ConfigData.SingleLines, so the default entries filled above are not
					// applied, and series beyond the configured count keep their current style.
					SetLineAttributs(0,j, j);
				}
				// Apply General Settings for chart
				LineChart.BackColor = m_ConfigData.LineChartData.ChartBackColor;
				LineChart.BorderStyle = m_ConfigData.LineChartData.ChartBorder;
				LineChart.ChartArea.PlotArea.BackColor = m_ConfigData.LineChartData.PlotBackcolor;
				//
				// Set font data
				//
				FontStyle fntStyle = FontStyle.Regular;
				// Flags are combined with OR, so Bold and Italic together give FontStyle.Bold |
				// FontStyle.Italic.
				if (m_ConfigData.LineChartData.Bold == true) fntStyle |= FontStyle.Bold;
				if (m_ConfigData.LineChartData.Italic == true) fntStyle |= FontStyle.Italic;
				if (m_ConfigData.LineChartData.Strikeout == true) fntStyle |= FontStyle.Strikeout;
				if (m_ConfigData.LineChartData.Underline == true) fntStyle |= FontStyle.Underline;
				LineChart.Font = new Font(m_ConfigData.LineChartData.FontName, m_ConfigData.LineChartData.FontSize, fntStyle, m_ConfigData.LineChartData.FontUnit, m_ConfigData.LineChartData.GdiCharset, m_ConfigData.LineChartData.GdiVerticalFont);
				// Set Footer position
				LineChart.Footer.Compass = m_ConfigData.LineChartData.FooterPosition;
				// Set Footer visibility
				LineChart.Footer.Visible = m_ConfigData.LineChartData.FooterVisible;
				// Set Header position
				LineChart.Header.Compass = m_ConfigData.LineChartData.HeaderPosition;
				// Set Header visibility
				LineChart.Header.Visible = m_ConfigData.LineChartData.HeaderVisible;
				// Set Legend position
				LineChart.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
				// Set Legend visibility
				LineChart.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
				// Set Line break value
				LineChart.ChartGroups.Group0.ChartData.Hole = m_ConfigData.LineChartData.HoleIfError==true?hole_value:Single.MinValue;
			}
			catch (System.Exception e)
			{
				
				MessageBox.Show(e.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Copies line style, symbol style and outline of configured line lineNo onto series series
		/// of chart group grp. Only groups 0 and 1 are handled, any other grp does nothing, and a
		/// series index beyond the group's count is ignored, as is a lineNo beyond the
		/// configuration. With outline on the symbol gets a 1-wide black border; with outline off
		/// the width is 0 and the border colour follows the symbol colour.
		/// </summary>
		private void SetLineAttributs(int grp, int series, int lineNo)
		{
			if (m_ConfigData.SingleLines == null || lineNo >= m_ConfigData.SingleLines.Length) return;
			switch(grp)
			{
				case 0:
					if (series < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
					{
						LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color =	m_ConfigData.SingleLines[lineNo].LineColor;
						LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
						LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;
						LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
						LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
						LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
						if (m_ConfigData.SingleLines[lineNo].SymbolOutline == true)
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
					break;
				case 1:
					if (series < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
					{
						LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color =	m_ConfigData.SingleLines[lineNo].LineColor;
						LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
						LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;
						LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
						LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
						LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
						if (m_ConfigData.SingleLines[lineNo].SymbolOutline == true)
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
					break;
				default:
					break;
			}
		}
		#endregion																//
		#region	event handler
		/// <summary>
		/// CheckedChanged fires for the button being unchecked as well, so the Checked test limits
		/// the work to the newly chosen mode. A fresh property object is built so the grid shows
		/// the chart's current state.
		/// </summary>
		private void propertyGeneralRBTN_CheckedChanged(object sender, EventArgs e)
		{
			if (propertyGeneralRBTN.Checked)
			{
				lineSelect.Visible = false;
				AlarmZoneselect.Visible = false;
				m_ChartProperty = new GALMEVIA.GeneralChartPropertyClass(LineChart);
				propertyGrid1.SelectedObject = m_ChartProperty;
			}
		}

		private void propertyLineRBTN_CheckedChanged(object sender, EventArgs e)
		{
			int selectedItem = 0;
			if (propertyLineRBTN.Checked)
			{
				lineSelect.Visible = true;
				AlarmZoneselect.Visible = false;
				//
				// Get selected line
				//
				for (int i = 0; i < lineSelect.Items.Count; i++)
				{
					if (lineSelect.GetItemCheckState(i) == CheckState.Checked)
					{
						selectedItem = i;
						break;
					}
				}
				m_LineProperty = new LineDiagramClass(LineChart, selectedItem);
				propertyGrid1.SelectedObject = m_LineProperty;
			}
		}

		private void propertyAlarmRBTN_CheckedChanged(object sender, EventArgs e)
		{
			int selectedItem = 0;
			if (propertyAlarmRBTN.Checked)
			{
				lineSelect.Visible = false;
				AlarmZoneselect.Visible = true;
				AlarmZonesCollection zones = LineChart.ChartArea.PlotArea.AlarmZones;
				//
				// Get selected zone
				//
				for (int i = 0; i < AlarmZoneselect.Items.Count; i++)
				{
					if (AlarmZoneselect.GetItemCheckState(i) == CheckState.Checked)
					{
						selectedItem = i;
						break;
					}
				}
				// selectedItem is never negative; the upper check keeps the index within the zones
				// that exist on the chart.
				if (selectedItem >= 0 && selectedItem < zones.Count)
				{
					m_AlarmProperty.SetZoneIndex(selectedItem);
					propertyGrid1.SelectedObject = m_AlarmProperty;
				}
			}
		}

		/// <summary>
		/// ItemCheck fires before the check state changes, so e.NewValue is the state about to be
		/// set. Unchecking the other items raises this event again for each of them with NewValue
		/// Unchecked, which the outer test ignores, so only one line stays checked.
		/// </summary>
		private void lineSelect_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (e.Index >= 0)
			{
				if (e.NewValue == CheckState.Checked)
				{
					// uncheck other items
					for (int lineNo = 0; lineNo < lineSelect.Items.Count; lineNo++)
					{
						if (lineNo != e.Index)
						{
							lineSelect.SetItemCheckState(lineNo, CheckState.Unchecked);
						}
					}
					// load line settings
					if (propertyLineRBTN.Checked)
					{
						m_LineProperty = new LineDiagramClass(LineChart, e.Index);
						propertyGrid1.SelectedObject = m_LineProperty;
					}
					else
					{
						if (propertyAlarmRBTN.Checked)
						{
							AlarmZonesCollection zones = LineChart.ChartArea.PlotArea.AlarmZones;
							if (e.Index >= 0 && e.Index < zones.Count)
							{
								m_AlarmProperty.SetZoneIndex(e.Index);
								propertyGrid1.SelectedObject = m_AlarmProperty;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same single-choice pattern as lineSelect_ItemCheck: checking one zone unchecks the
		/// others, and the grid is switched only while the alarm radio button is checked.
		/// </summary>
		private void AlarmZoneselect_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (e.Index >= 0)
			{
				if (e.NewValue == CheckState.Checked)
				{
					// uncheck other items
					for (int lineNo = 0; lineNo < AlarmZoneselect.Items.Count; lineNo++)
					{
						if (lineNo != e.Index)
						{
							AlarmZoneselect.SetItemCheckState(lineNo, CheckState.Unchecked);
						}
					}
					// load line settings
					if (propertyAlarmRBTN.Checked)
					{
						AlarmZonesCollection zones = LineChart.ChartArea.PlotArea.AlarmZones;
						if (e.Index >= 0 && e.Index < zones.Count)
						{
							m_AlarmProperty.SetZoneIndex(e.Index);
							propertyGrid1.SelectedObject = m_AlarmProperty;
						}
					}
				}
			}
		}
		/// <summary>
		/// Rebuilds the per-line records and chart-wide record from the chart as it is now, stores
		/// them in m_ConfigData, writes them to the configuration file and reloads the
		/// configuration.
		/// </summary>
		private void speichernToolStripButton_Click(object sender, EventArgs e)
		{
			try
			{
				int chartSerGrp0 = LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
				//
				// copy data from chart to single line array
				//
				m_SingleLines = new SINGLELINECONFIG[chartSerGrp0];
				//
				// 1. group
				//
				for (int i = 0; i < chartSerGrp0; i++)
				{
					// fill in default data
					m_SingleLines[i] = new SINGLELINECONFIG();
					m_SingleLines[i].szName = m_ConfigData.CnfData.szName;
					// Get Line properties from chart
					m_SingleLines[i].LineColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color;
					m_SingleLines[i].LinePattern = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Pattern;
					m_SingleLines[i].LineThickness = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Thickness;
					m_SingleLines[i].SymbolColor = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Color;
					m_SingleLines[i].SymbolShape = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape;
					m_SingleLines[i].SymbolSize = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Size;
					if (LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth > 0)
					{
						m_SingleLines[i].SymbolOutline = true;
					}
					else
					{
						m_SingleLines[i].SymbolOutline = false;
					}
					// Get Line Alarm Zone properties
					AlarmZonesCollection zones = LineChart.ChartArea.PlotArea.AlarmZones;
					if (zones.Count > 0)
					{
						m_SingleLines[i].LoLoAlarmZoneVisible = i==0?zones[0].Visible:false;
						m_SingleLines[i].LoLoAlarmZoneColor = zones[0].BackColor;
						m_SingleLines[i].LoLoAlarmZoneShape = zones[0].Shape;
					}
					if (zones.Count > 1)
					{
						m_SingleLines[i].LoAlarmZoneVisible = i==0?zones[1].Visible:false;
						m_SingleLines[i].LoAlarmZoneColor = zones[1].BackColor;
						m_SingleLines[i].LoAlarmZoneShape = zones[1].Shape;
					}
					if (zones.Count > 2)
					{
						m_SingleLines[i].HiAlarmZoneVisible = i==0?zones[2].Visible:false;
						m_SingleLines[i].HiAlarmZoneColor = zones[2].BackColor;
						m_SingleLines[i].HiAlarmZoneShape = zones[2].Shape;
					}
					if (zones.Count > 3)
					{
						m_SingleLines[i].HiHiAlarmZoneVisible = i==0?zones[3].Visible:false;
						m_SingleLines[i].HiHiAlarmZoneColor = zones[3].BackColor;
						m_SingleLines[i].HiHiAlarmZoneShape = zones[3].Shape;
					}
				}
				// assign single line data to database structure
				m_ConfigData.SingleLines = m_SingleLines;
				//
				// Get Chart Configuration and Update config data
				//
				LINECHARTCONFIG lineChartConfig = new LINECHARTCONFIG();
				lineChartConfig.szName = m_ConfigData.CnfData.szName;
				lineChartConfig.ChartBackColor = LineChart.BackColor;
				lineChartConfig.ChartBorder = LineChart.BorderStyle;
				lineChartConfig.PlotBackcolor = LineChart.ChartArea.PlotArea.BackColor;
				lineChartConfig.FontName = LineChart.Font.Name;
				lineChartConfig.FontSize = LineChart.Font.Size;
				lineChartConfig.FontUnit = LineChart.Font.Unit;
				lineChartConfig.Bold = LineChart.Font.Bold;
				lineChartConfig.Italic = LineChart.Font.Italic;
				lineChartConfig.Strikeout = LineChart.Font.Strikeout;
				lineChartConfig.Underline = LineChart.Font.Underline;
				lineChartConfig.GdiCharset = LineChart.Font.GdiCharSet;
				lineChartConfig.GdiVerticalFont = LineChart.Font.GdiVerticalFont;
				lineChartConfig.FooterPosition = LineChart.Footer.Compass;
				lineChartConfig.FooterVisible = LineChart.Footer.Visible;
				lineChartConfig.HeaderPosition = LineChart.Header.Compass;
				lineChartConfig.HeaderVisible = LineChart.Header.Visible;
				lineChartConfig.LegendPosition = LineChart.Legend.Compass;
				lineChartConfig.LegendVisible = LineChart.Legend.Visible;
				// Recovers the flag from the Hole value set by the constructor; any value other
				// than hole_value saves false.
				lineChartConfig.HoleIfError = (LineChart.ChartGroups.Group0.ChartData.Hole == hole_value)?true:false;
				//
				// Save configurations
				//
				ProgramConfig config = new ProgramConfig();
				// The file sits in the application's startup directory, with its name chosen by
				// the software type.
				string fileName = Application.StartupPath + "\\" + MSIFILES.CONFIG(CONSTANTS.GetSwType());
				// The chart data is added or changed and written only when the file opens; Init
				// and Close run either way, so m_ConfigData is reloaded from the configuration in
				// both cases.
				if (config.Open(fileName))
				{
					config.AddOrChangeLineChartData(lineChartConfig, m_SingleLines);
					config.Update();
				}
				config.Init(ref m_ConfigData, System.Windows.Forms.Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);
				config.Close();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void neuToolStripButton_Click(object sender, EventArgs e)
		{
			try
			{
				LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
				int lineNo = 1;
				for (int j = 0; j < 32; j++)
				{
					LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
					LineChart.ChartGroups.Group0.ChartData.SeriesList[j].Label = "Line " + lineNo.ToString("#0");
					lineNo++;
					for (double i = 1; i < 6; i++)
					{
						LineChart.ChartGroups.Group0.ChartData.SeriesList[j].X.Add(i);
						LineChart.ChartGroups.Group0.ChartData.SeriesList[j].Y.Add(1.5 + j);
					}
				}
			}
			catch (System.Exception ex)
			{
				
				MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion
		/// <summary>
		/// components owns the timer and the two context menus created with it in
		/// InitializeComponent, so disposing it releases them with the form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds the layout: a tool strip with the new and save buttons above a split container
		/// whose left panel stacks, docked from the top, the radio button group, the line list, the
		/// zone list and a label, with the property grid filling the rest; the right panel holds a
		/// nested horizontal split with the chart on top. The chart's stored look comes from the
		/// PropBag resource string, and its interaction lets the user rotate, scale with Control,
		/// move with Shift and zoom with Alt and the left mouse button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinediaForm));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.newLinesButton = new System.Windows.Forms.ToolStripButton();
			this.saveLinesButton = new System.Windows.Forms.ToolStripButton();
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
            this.newLinesButton,
            this.saveLinesButton});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(1066, 25);
			this.toolStrip1.TabIndex = 17;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// newLinesButton
			// 
			this.newLinesButton.Click += new System.EventHandler(this.neuToolStripButton_Click);
			this.newLinesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.newLinesButton.Image = ((System.Drawing.Image)(resources.GetObject("newLinesButton.Image")));
			this.newLinesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.newLinesButton.Name = "newLinesButton";
			this.newLinesButton.Size = new System.Drawing.Size(23, 22);
			this.newLinesButton.Text = "&Neu";
			// 
			// saveLinesButton
			// 
			this.saveLinesButton.Click += new System.EventHandler(this.speichernToolStripButton_Click);
			this.saveLinesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.saveLinesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveLinesButton.Image")));
			this.saveLinesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.saveLinesButton.Name = "saveLinesButton";
			this.saveLinesButton.Size = new System.Drawing.Size(23, 22);
			this.saveLinesButton.Text = "&Speichern";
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
            "Line 1",
            "Line 2 ",
            "Line 3 ",
            "Line 4 ",
            "Line 5 ",
            "Line 6",
            "Line 7",
            "Line 8",
            "Line 9",
            "Line 10",
            "Line 11",
            "Line 12",
            "Line 13",
            "Line 14",
            "Line 15",
            "Line 16",
            "Line 17",
            "Line 18",
            "Line 19",
            "Line 20",
            "Line 21",
            "Line 22",
            "Line 23",
            "Line 24",
            "Line 25",
            "Line 26",
            "Line 27",
            "Line 28",
            "Line 29",
            "Line 30",
            "Line 31",
            "Line 32"});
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
			this.propertyAlarmRBTN.Text = "Alarmzonen Egenschaften";
			this.propertyAlarmRBTN.UseVisualStyleBackColor = true;
			this.propertyAlarmRBTN.CheckedChanged += new System.EventHandler(this.propertyAlarmRBTN_CheckedChanged);
			// 
			// propertyLineRBTN
			// 
			this.propertyLineRBTN.AutoSize = true;
			this.propertyLineRBTN.Location = new System.Drawing.Point(12, 42);
			this.propertyLineRBTN.Name = "propertyLineRBTN";
			this.propertyLineRBTN.Size = new System.Drawing.Size(128, 17);
			this.propertyLineRBTN.TabIndex = 1;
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
			// LinediaForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1066, 682);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "LinediaForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "LinediaForm";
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
	}
}
