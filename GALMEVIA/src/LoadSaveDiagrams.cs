/*
 * Saves the diagram windows open in the parent MDI form to a file chosen by the user. SaveToFile
 * counts the MDI children of each diagram type and builds a new APPLDIAS whose arrays are sized to
 * those counts. After the save dialog returns a name, SaveDiagramsToFile walks the children again
 * in the same order and fills each array slot through the matching GetInfoFrom method. The
 * finished tree is then handed to ReadWriteApplication.Write. The GetInfoFrom methods depend on
 * m_DiaData having been sized by SaveToFile first, and any exception along this path ends in a
 * message box and a false result.
 */
using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Text;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using TordeVel;

namespace GALMEVIA
{
	/// <summary>
	/// Provides the functionality to load and save diagrams.
	/// </summary>
	internal class LoadSaveDiagrams
	{
		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Parent">Parent GUI</param>
		/// <param name="Res">Resource for the UI</param>
		/// <param name="ConfigData">ConfigData for the UI</param>
		/// <param name="CultureString">CultureString of the UI</param>
		internal LoadSaveDiagrams(Form Parent, PELRAVELResources Res, MSICONFIGSTRUCT ConfigData, string CultureString)
		{
			// The parent form is kept because its MdiChildren collection is read twice per save:
			// once to count the diagrams and once to collect their settings.
			m_ParentForm = Parent;
			m_Res = Res;
			m_ConfigData = ConfigData;
			m_CultureString = CultureString;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Save a application to file. Public.
		/// </summary>
		public bool SaveToFile()
		{
			short ntLine = 0;
			short ntBar = 0;
			short ntTable = 0;
			short ntProcess = 0;
			try
			{
				ntLine = 0;
				ntBar = 0;
				ntTable = 0;
				ntProcess = 0;

				// GetType() == typeof matches exact types only, so subclasses of these forms and
				// any other MDI children are skipped and not counted.
				foreach(Form frm in m_ParentForm.MdiChildren)
				{
					if(frm.GetType() == typeof(TableDiagramForm))
						ntTable ++;
					else if(frm.GetType() == typeof(BarDiagramForm))
						ntBar ++;
					else if(frm.GetType() == typeof(LineDiagramForm))
						ntLine ++;
					else if(frm.GetType() == typeof(ProcessDiagramForm))
						ntProcess ++;
				}

				// With no diagram window open, the user is told so and false is returned before
				// any dialog is shown.
				if(ntLine == 0 && ntTable == 0 && ntBar == 0 && ntProcess == 0)
				{
					MessageBox.Show(m_Res.GetString("NOACTIVEDIA"), "INFO", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return false;
				}
				// Each call replaces m_DiaData, so nothing from an earlier save is carried over.
				// The arrays are sized exactly: two bar windows and one table window give
				// BarChartData length 2 and TableData length 1, while LineChartData and
				// ProcessData get length 0 rather than null.
				m_DiaData = new APPLDIAS();
				m_DiaData.DiaHeader.szName = m_ConfigData.CnfData.szName;
				m_DiaData.DiaHeader.NoBarDia = ntBar;
				m_DiaData.DiaHeader.NoLineDia = ntLine;
				m_DiaData.DiaHeader.NoTableDia = ntTable;
				m_DiaData.DiaHeader.NoProcessDia = ntProcess;
				m_DiaData.BarChartData = new BARCHART[ntBar];
				m_DiaData.LineChartData = new LINECHART[ntLine];
				m_DiaData.TableData = new TABLE[ntTable];
				m_DiaData.ProcessData = new PROCESS[ntProcess];

				string szFileName = SaveDialog();

				// A cancelled dialog returns null, and a blank name is rejected here, so both end
				// in the false at the bottom.
				if(szFileName != null && szFileName.Trim() != "")
				{
					return SaveDiagramsToFile(szFileName);
				}
			}
			catch(Exception ex)
			{
				// SaveDiagramsToFile and the file write run inside this try, so their exceptions
				// are shown here too, for example an alarm colour read that indexes past the axis
				// value labels.
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			return false;
		}
		private string SaveDialog()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.CheckFileExists = false;
			// The dialog opens in an Application folder below the configured base directory, and
			// the folder is created first if it is missing.
			dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + @"\Application";
			if(Directory.Exists(dlg.InitialDirectory) == false)
			{
				Directory.CreateDirectory(dlg.InitialDirectory);
			}
			// RestoreDirectory makes the dialog reset the process's current directory after it
			// closes.
			dlg.RestoreDirectory = true;
			dlg.CheckPathExists = true;
			dlg.DefaultExt = ".dia.xml";
			dlg.Filter = m_Res.GetString("APPL_FILES") + " (*.dia.xml)|*.dia.xml";
			dlg.ValidateNames = true;
			dlg.Title = m_Res.GetString("SAVE_APPL");
			dlg.FileName = "";

			if(dlg.ShowDialog() == DialogResult.OK)
			{
				// Names that are one character or shorter after trimming are treated the same as a
				// cancel and produce null.
				if(dlg.FileName != null && dlg.FileName.Trim().Length > 1)
					return dlg.FileName;
			}
			return null;
		}
		private bool SaveDiagramsToFile(string szFileName)
		{
			// These counters hold the next free slot for each type. Because MdiChildren is walked
			// in the same order as during counting, the n-th bar window fills BarChartData[n].
			short ntLine = 0;
			short ntBar = 0;
			short ntTable = 0;
			short ntProcess = 0;

			foreach(Form frm in m_ParentForm.MdiChildren)
			{
				if(frm.GetType() == typeof(TableDiagramForm))
				{
					// If a type has more windows now than were counted, the helper's bounds check
					// fails and the save stops with false before anything is written.
					if(!GetInfoFromTableDia((TableDiagramForm)frm, ntTable))
						return false;
					ntTable ++;
				}
				else if(frm.GetType() == typeof(BarDiagramForm))
				{
					if(!GetInfoFromBarDia((BarDiagramForm)frm, ntBar))
						return false;
					ntBar ++;
				}
				else if(frm.GetType() == typeof(LineDiagramForm))
				{
					if(!GetInfoFromLineDia((LineDiagramForm)frm, ntLine))
						return false;
					ntLine ++;
				}
				else if(frm.GetType() == typeof(ProcessDiagramForm))
				{
					if(!GetInfoFromProcessDia((ProcessDiagramForm)frm, ntProcess))
						return false;
					ntProcess ++;
				}
			}
			// A second guard; it is reached only when no window matched any of the four types.
			if(ntLine == 0 && ntTable == 0 && ntBar == 0 && ntProcess == 0)
				return false;
			// The whole APPLDIAS tree is written in one call, together with the "PELRAVEL-NICE"
			// name and the UI culture string.
			ReadWriteApplication o_ApplReader = new ReadWriteApplication();
			// Write runs only after every slot has been filled. Its exceptions pass up to the
			// catch in SaveToFile.
			o_ApplReader.Write(m_DiaData, szFileName, "PELRAVEL-NICE", m_CultureString);
			return true;
		}
		private bool GetInfoFromBarDia(BarDiagramForm frm, short index)
		{
			// The index must lie within the array sized in SaveToFile; otherwise the slot would
			// not exist.
			if(index >= m_DiaData.BarChartData.Length)
				return false;

			m_DiaData.BarChartData[index] = new BARCHART();
			m_DiaData.BarChartData[index].szName = m_ConfigData.CnfData.szName;
			m_DiaData.BarChartData[index].Refresh = frm.UpdateRate;
			// A bar window without bar controls is saved with only its name and refresh rate; its
			// font, colour and Bars fields keep their defaults.
			if(frm.bars == null || frm.bars.Length == 0)
				return true;
			// The chart-wide colours, border and font are read from the first bar control only.
			m_DiaData.BarChartData[index].ChartBackColor = frm.bars[0].BackColor;
			m_DiaData.BarChartData[index].ChartBorder = frm.bars[0].BorderStyle;
			m_DiaData.BarChartData[index].PlotBackcolor = frm.bars[0].ChartArea.PlotArea.BackColor;
			m_DiaData.BarChartData[index].FontName = frm.bars[0].Font.Name;
			m_DiaData.BarChartData[index].FontSize = frm.bars[0].Font.Size;
			m_DiaData.BarChartData[index].FontUnit = frm.bars[0].Font.Unit;

			m_DiaData.BarChartData[index].Bold = frm.bars[0].Font.Bold;
			m_DiaData.BarChartData[index].Italic = frm.bars[0].Font.Italic;
			m_DiaData.BarChartData[index].Strikeout = frm.bars[0].Font.Strikeout;
			m_DiaData.BarChartData[index].Underline = frm.bars[0].Font.Underline;

			m_DiaData.BarChartData[index].GdiCharset = frm.bars[0].Font.GdiCharSet;
			m_DiaData.BarChartData[index].GdiVerticalFont = frm.bars[0].Font.GdiVerticalFont;


			// This is always true here, because the empty case has already returned above.
			if(frm.bars.Length > 0)
			{
				m_DiaData.BarChartData[index].Bars = new BAR[frm.bars.Length];
				for(int i=0; i<frm.bars.Length; i++)
				{
					m_DiaData.BarChartData[index].Bars[i] = new BAR();
					// Each bar control is saved under the label of its first Group0 series. The
					// header, footer and legend settings are stored per bar.
					m_DiaData.BarChartData[index].Bars[i].ItemID = frm.bars[i].ChartGroups.Group0.ChartData.SeriesList[0].Label;
					m_DiaData.BarChartData[index].Bars[i].FooterPosition = frm.bars[i].Footer.Compass;
					m_DiaData.BarChartData[index].Bars[i].FooterVisible = frm.bars[i].Footer.Visible;
					m_DiaData.BarChartData[index].Bars[i].Footertext = frm.bars[i].Footer.Text;
					m_DiaData.BarChartData[index].Bars[i].HeaderPosition = frm.bars[i].Header.Compass;
					m_DiaData.BarChartData[index].Bars[i].HeaderVisible = frm.bars[i].Header.Visible;
					m_DiaData.BarChartData[index].Bars[i].Headertext = frm.bars[i].Header.Text;
					m_DiaData.BarChartData[index].Bars[i].LegendPosition = frm.bars[i].Legend.Compass;
					m_DiaData.BarChartData[index].Bars[i].LegendVisible = frm.bars[i].Legend.Visible;

					// The standard and error colours are form-wide values, so the same pair is
					// copied into every BAR.
					m_DiaData.BarChartData[index].Bars[i].StandardColor = frm.StandardColor;
					m_DiaData.BarChartData[index].Bars[i].ErrorColor = frm.ErrorColor;
					// The four alarm colours come from Y-axis value labels 0 to 3, in LoLo, Lo,
					// Hi, HiHi order. A bar with fewer than four value labels throws here.
					m_DiaData.BarChartData[index].Bars[i].LoLoAlarmColor = frm.bars[i].ChartArea.AxisY.ValueLabels[0].Color;
					m_DiaData.BarChartData[index].Bars[i].LoAlarmColor = frm.bars[i].ChartArea.AxisY.ValueLabels[1].Color;
					m_DiaData.BarChartData[index].Bars[i].HiAlarmColor = frm.bars[i].ChartArea.AxisY.ValueLabels[2].Color;
					m_DiaData.BarChartData[index].Bars[i].HiHiAlarmColor = frm.bars[i].ChartArea.AxisY.ValueLabels[3].Color;
				}
			}

			return true;
		}
		private bool GetInfoFromLineDia(LineDiagramForm frm, short index)
		{
			// Uses the same bounds rule as the bar variant, checked against LineChartData.
			if(index >= m_DiaData.LineChartData.Length)
				return false;

			m_DiaData.LineChartData[index] = new LINECHART();
			m_DiaData.LineChartData[index].szName = m_ConfigData.CnfData.szName;
			m_DiaData.LineChartData[index].Refresh = frm.UpdateRate;
			// Besides styling, the line entry keeps the display interval, diagram mode, history
			// group name and X item from the form.
			m_DiaData.LineChartData[index].DisplayIntv = frm.DisplayIntv;
			m_DiaData.LineChartData[index].DiagramMode = frm.m_DiagramMode;
			m_DiaData.LineChartData[index].HisGroup = frm.m_HisGroupName;
			m_DiaData.LineChartData[index].xItem = frm.m_X_Item;
			m_DiaData.LineChartData[index].ChartBackColor = frm.LineChart.BackColor;
			m_DiaData.LineChartData[index].ChartBorder = frm.LineChart.BorderStyle;
			m_DiaData.LineChartData[index].PlotBackcolor = frm.LineChart.ChartArea.PlotArea.BackColor;
			m_DiaData.LineChartData[index].FontName = frm.LineChart.Font.Name;
			m_DiaData.LineChartData[index].FontSize = frm.LineChart.Font.Size;
			m_DiaData.LineChartData[index].FontUnit = frm.LineChart.Font.Unit;

			m_DiaData.LineChartData[index].Bold = frm.LineChart.Font.Bold;
			m_DiaData.LineChartData[index].Italic = frm.LineChart.Font.Italic;
			m_DiaData.LineChartData[index].Strikeout = frm.LineChart.Font.Strikeout;
			m_DiaData.LineChartData[index].Underline = frm.LineChart.Font.Underline;

			m_DiaData.LineChartData[index].GdiCharset = frm.LineChart.Font.GdiCharSet;
			m_DiaData.LineChartData[index].GdiVerticalFont = frm.LineChart.Font.GdiVerticalFont;


			m_DiaData.LineChartData[index].FooterPosition = frm.LineChart.Footer.Compass;
			m_DiaData.LineChartData[index].FooterVisible = frm.LineChart.Footer.Visible;
			m_DiaData.LineChartData[index].Footertext = frm.LineChart.Footer.Text;
			m_DiaData.LineChartData[index].HeaderPosition = frm.LineChart.Header.Compass;
			m_DiaData.LineChartData[index].HeaderVisible = frm.LineChart.Header.Visible;
			m_DiaData.LineChartData[index].Headertext = frm.LineChart.Header.Text;
			m_DiaData.LineChartData[index].LegendPosition = frm.LineChart.Legend.Compass;
			m_DiaData.LineChartData[index].LegendVisible = frm.LineChart.Legend.Visible;

			// Alarm zones are matched by position: 0 is LoLo, 1 Lo, 2 Hi and 3 HiHi. With only two
			// zones, the LoLo and Lo fields are filled and the Hi and HiHi fields keep their
			// LINECHART defaults. The polygon file name is fetched from the form with the same
			// index.
			AlarmZonesCollection zc = frm.LineChart.ChartArea.PlotArea.AlarmZones;

			if(zc.Count > 0)
			{
				m_DiaData.LineChartData[index].LoLoAlarmZoneVisible = zc[0].Visible;
				m_DiaData.LineChartData[index].LoLoAlarmZoneColor = zc[0].BackColor;
				m_DiaData.LineChartData[index].LoLoAlarmZoneShape = zc[0].Shape;
				m_DiaData.LineChartData[index].LoLoAlarmZoneSource = zc[0].PolygonData.PolygonSource;
				m_DiaData.LineChartData[index].LoLoAlarmZoneLineIndex = zc[0].PolygonData.SeriesIndex;
				m_DiaData.LineChartData[index].LoLoAlarmZonePolygonFile = frm.GetNameOfPolygonFile(0);
			}
			if(zc.Count > 1)
			{
				m_DiaData.LineChartData[index].LoAlarmZoneVisible = zc[1].Visible;
				m_DiaData.LineChartData[index].LoAlarmZoneColor = zc[1].BackColor;
				m_DiaData.LineChartData[index].LoAlarmZoneShape = zc[1].Shape;
				m_DiaData.LineChartData[index].LoAlarmZoneSource = zc[1].PolygonData.PolygonSource;
				m_DiaData.LineChartData[index].LoAlarmZoneLineIndex = zc[1].PolygonData.SeriesIndex;
				m_DiaData.LineChartData[index].LoAlarmZonePolygonFile = frm.GetNameOfPolygonFile(1);
			}
			if(zc.Count > 2)
			{
				m_DiaData.LineChartData[index].HiAlarmZoneVisible = zc[2].Visible;
				m_DiaData.LineChartData[index].HiAlarmZoneColor = zc[2].BackColor;
				m_DiaData.LineChartData[index].HiAlarmZoneShape = zc[2].Shape;
				m_DiaData.LineChartData[index].HiAlarmZoneSource = zc[2].PolygonData.PolygonSource;
				m_DiaData.LineChartData[index].HiAlarmZoneLineIndex = zc[2].PolygonData.SeriesIndex;
				m_DiaData.LineChartData[index].HiAlarmZonePolygonFile = frm.GetNameOfPolygonFile(2);
			}
			if(zc.Count > 3)
			{
				m_DiaData.LineChartData[index].HiHiAlarmZoneVisible = zc[3].Visible;
				m_DiaData.LineChartData[index].HiHiAlarmZoneColor = zc[3].BackColor;
				m_DiaData.LineChartData[index].HiHiAlarmZoneShape = zc[3].Shape;
				m_DiaData.LineChartData[index].HiHiAlarmZoneSource = zc[3].PolygonData.PolygonSource;
				m_DiaData.LineChartData[index].HiHiAlarmZoneLineIndex = zc[3].PolygonData.SeriesIndex;
				m_DiaData.LineChartData[index].HiHiAlarmZonePolygonFile = frm.GetNameOfPolygonFile(3);
			}


			// One SINGLELINE is made per Group0 series, and the series label becomes the ItemID. A
			// group without series yields an empty array, not null.
			m_DiaData.LineChartData[index].LinesGrp0 = new SINGLELINE[frm.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count];
			for(int i=0;i<frm.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
			{
				m_DiaData.LineChartData[index].LinesGrp0[i]  = new SINGLELINE();
				m_DiaData.LineChartData[index].LinesGrp0[i].ItemID = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label;
				m_DiaData.LineChartData[index].LinesGrp0[i].LineColor = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color;
				m_DiaData.LineChartData[index].LinesGrp0[i].LinePattern = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Pattern;
				m_DiaData.LineChartData[index].LinesGrp0[i].LineThickness = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Thickness;
				m_DiaData.LineChartData[index].LinesGrp0[i].SymbolColor = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Color;
				m_DiaData.LineChartData[index].LinesGrp0[i].SymbolShape = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape;
				m_DiaData.LineChartData[index].LinesGrp0[i].SymbolSize = frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Size;

				// Only the presence of an outline is saved, not its width. A width of 2 gives true
				// and a width of 0 gives false.
				if(frm.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth > 0)
				{
					m_DiaData.LineChartData[index].LinesGrp0[i].SymbolOutline = true;
				}
				else
				{
					m_DiaData.LineChartData[index].LinesGrp0[i].SymbolOutline = false;
				}
			}
			// Group1 is copied the same way into LinesGrp1, so lines on both chart groups are kept
			// apart.
			m_DiaData.LineChartData[index].LinesGrp1 = new SINGLELINE[frm.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count];
			for(int i=0;i<frm.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
			{
				m_DiaData.LineChartData[index].LinesGrp1[i]  = new SINGLELINE();
				m_DiaData.LineChartData[index].LinesGrp1[i].ItemID = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label;
				m_DiaData.LineChartData[index].LinesGrp1[i].LineColor = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Color;
				m_DiaData.LineChartData[index].LinesGrp1[i].LinePattern = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Pattern;
				m_DiaData.LineChartData[index].LinesGrp1[i].LineThickness = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Thickness;
				m_DiaData.LineChartData[index].LinesGrp1[i].SymbolColor = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Color;
				m_DiaData.LineChartData[index].LinesGrp1[i].SymbolShape = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Shape;
				m_DiaData.LineChartData[index].LinesGrp1[i].SymbolSize = frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Size;

				if(frm.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.OutlineWidth > 0)
				{
					m_DiaData.LineChartData[index].LinesGrp1[i].SymbolOutline = true;
				}
				else
				{
					m_DiaData.LineChartData[index].LinesGrp1[i].SymbolOutline = false;
				}
			}
			return true;
		}
		private bool GetInfoFromTableDia(TableDiagramForm frm, short index)
		{
			// Uses the same bounds rule, checked against TableData.
			if(index >= m_DiaData.TableData.Length)
				return false;
			m_DiaData.TableData[index] = new TABLE();

			// Row 0 is skipped, so the item IDs come from rows 1 onward. With Rows.Count 4, ItemID
			// holds rows 1 to 3 in slots 0 to 2. When only row 0 exists, ItemID, szName and
			// Refresh all keep their defaults, because they are set only inside the loop.
			if(frm.c1FlexGrid1.Rows.Count - 1 > 0)
			{
				m_DiaData.TableData[index].ItemID = new string[frm.c1FlexGrid1.Rows.Count - 1];
				for(int i=1; i<frm.c1FlexGrid1.Rows.Count; i++)
				{
					m_DiaData.TableData[index].szName = m_DiaData.DiaHeader.szName;
					m_DiaData.TableData[index].Refresh = frm.UpdateRate;
					// Column 0 of each row holds the item ID. The cast throws for a non-string
					// cell value and passes a null cell through as null.
					m_DiaData.TableData[index].ItemID[i-1] = (string)frm.c1FlexGrid1[i, 0];
				}
			}
			return true;
		}
		private bool GetInfoFromProcessDia(ProcessDiagramForm frm, short index)
		{
			// Uses the same bounds rule, checked against ProcessData.
			if(index >= m_DiaData.ProcessData.Length)
				return false;
			m_DiaData.ProcessData[index] = new PROCESS();

			// Only the window state, position and size are saved, with the caption text stored as
			// FileName; no diagram content is read from the form.
			m_DiaData.ProcessData[index].WindowState = frm.WindowState;
			m_DiaData.ProcessData[index].szName = m_DiaData.DiaHeader.szName;
			m_DiaData.ProcessData[index].FileName = frm.Text;
			m_DiaData.ProcessData[index].Left = frm.Left;
			m_DiaData.ProcessData[index].Top = frm.Top;
			m_DiaData.ProcessData[index].Height = frm.Height;
			m_DiaData.ProcessData[index].Width = frm.Width;


			return true;
		}
		#endregion
		#region Privat variables
		/// <summary>
		/// Set by the constructor and used for message texts and the dialog's filter and title.
		/// </summary>
		private PELRAVELResources m_Res = null;
		private MSICONFIGSTRUCT m_ConfigData = new MSICONFIGSTRUCT();
		private Form m_ParentForm = null;
		/// <summary>
		/// This is shared state: SaveToFile allocates it, the GetInfoFrom methods fill it, and
		/// SaveDiagramsToFile writes it out. This initial instance is replaced before use.
		/// </summary>
		private APPLDIAS m_DiaData = new APPLDIAS();
		/// <summary>
		/// The constructor overwrites this value, and it is passed to Write with the diagram data.
		/// </summary>
		private string m_CultureString = "de";
		#endregion
	}
}
