/*
 * Provides the program editor's menu, toolbar and grid handlers, plus the helpers they use:
 * chart-series styling, conversion between seconds and "mmm:ss" or "hhh:mm:ss" text, bit-flag
 * checkbox mapping and separator-tolerant number parsing. Each handler branches on m_ProgType
 * (KS108, then ETH350x split into 3504/3508 versus the 2404 path, otherwise ISO1745) and calls
 * that type's read-grid, save, init and diagram methods in a fixed order, with the grid read
 * before any save or redraw. New, Save As and Delete clear bInitDone while they change combo box
 * selections and call InitProgramEditor, then set it again. Deleting opens the program database,
 * selects the program's rows per table, marks each row deleted and calls CloseForWriting for that
 * table before CloseDB.
 */
namespace GALMEVIA
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data;
	using System.IO;
	using C1.Win.C1FlexGrid;
	
	// = = = 

	/// <summary>
	/// Zusammenfassung für ProgrammEditor.
	/// </summary>
	internal partial class ProgramEditor : System.Windows.Forms.Form
	{
		#region Methodeb

		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private void SetLineAttributsDTracks(int grp, int series, int lineNo)
		{
			// A lineNo at or past the end of SingleLines leaves every series unchanged.
			if (lineNo >= m_ConfigData.SingleLines.Length)
				return;
			// grp 0 styles Group0 and grp 1 styles Group1 of c1Chart2; any other grp value does
			// nothing.
			if (grp == 0)
			{
				#region 1. chart (DMS-Kurven)
				// A series index beyond the group's SeriesList count is ignored, so the chart is
				// left as it is.
				if (series < c1Chart2.ChartGroups.Group0.ChartData.SeriesList.Count)	
				{
					// Line colour, thickness and pattern, then symbol colour, shape and size, are
					// all copied from the same SingleLines entry.
					c1Chart2.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor; 
					c1Chart2.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
					c1Chart2.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;

					c1Chart2.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
					c1Chart2.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
					c1Chart2.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
				}
				#endregion
			}
			else if (grp == 1)
			{
				#region 2. chart (Digitalkurven)
				// Same six properties as for Group0, copied into Group1 of c1Chart2.
				if (series < c1Chart2.ChartGroups.Group1.ChartData.SeriesList.Count)	
				{
					c1Chart2.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor; 
					c1Chart2.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
					c1Chart2.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;

					c1Chart2.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
					c1Chart2.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
					c1Chart2.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
				}
				#endregion
			}
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private void SetDigitalLineAttributs(int grp, int series, int lineNo)
		{
			// Same lineNo guard as SetLineAttributsDTracks, but this method styles c1Chart1.
			if (lineNo >= m_ConfigData.SingleLines.Length)
				return;

			// Only the colour comes from the configuration here; thickness, pattern, symbol shape
			// and symbol size are fixed values.
			if (grp == 0)
			{
				#region 1. chart (DMS-Kurven)
				if (series < c1Chart1.ChartGroups.Group0.ChartData.SeriesList.Count)	
				{
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor; 
					// Group0 curves are always drawn solid with width 1.
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = 1;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = C1.Win.C1Chart.LinePatternEnum.Solid;

					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color =  m_ConfigData.SingleLines[lineNo].LineColor;
					// Shape None hides the markers, so the symbol colour and size of 2 set around
					// it have no visible marker to apply to.
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.None;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = 2;

				}
				#endregion
			}
			else if (grp == 1)
			{
				#region 2. chart (Digitalkurven)
				if (series < c1Chart1.ChartGroups.Group1.ChartData.SeriesList.Count)	
				{
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor; 
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = 1;
					// Group1 uses DashDot, so its curves differ from Group0 by pattern while
					// sharing the configured colour.
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = C1.Win.C1Chart.LinePatternEnum.DashDot;

					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.None;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = 2;
				}
				#endregion
			}
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private string timeStringKS108(int nTime)
		{
			int i = 0;

			// -32000 marks an unset time and becomes the placeholder "___:__", which
			// StringToTimeKS108 turns back into -32000.
			if (nTime == -32000)
				return "___:__";

			// Splits seconds into minutes and seconds: 3725 gives 62 and 5, formatted "062:05".
			// Minutes over 999 clamp to 999 while the seconds still come from nTime % 60, so 60000
			// gives "999:00".
			i = nTime / 60;
			if (i > 999)
				i = 999;
			string szTime = i.ToString("000") + ":";
			i = nTime % 60;
			szTime += i.ToString("00");
			return szTime;
			
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private string timeString(int nTime)
		{
			int i = 0;
			// Both -32000 and -32768 render as the placeholder "___:__:__".
			if (nTime == -32000 ||nTime == -32768)
				return "___:__:__";

			// Hours, remaining minutes, seconds: 3725 gives 1, (3725 % 3600) / 60 = 2 and 5, so
			// "001:02:05". Hours over 999 clamp to 999 while minutes and seconds are still taken
			// from nTime.
			i = nTime / 3600;
			if (i > 999)
				i = 999;
			string szTime = i.ToString("000") + ":";
			i = (nTime % 3600)/60;
			szTime += i.ToString("00") + ":";
			i = nTime %60;
			szTime += i.ToString("00");
			return szTime;
			
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private string timeStringKS108(long nTime)
		{
			long i = 0;

			// Unlike the int overload there is no placeholder check, so -32000 is formatted as a
			// number. Minutes are capped at 1800000 and padded to at least four digits: 150 gives
			// "0002:30".
			i = nTime / 60;
			if (i > 1800000)
				i = 1800000;
			string szTime = i.ToString("0000") + ":";
			i = nTime % 60;
			szTime += i.ToString("00");
			return szTime;
			
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private string timeString(long nTime)
		{
			long i = 0;

			// Hours are capped at 35996400 and padded to at least four digits: 7384 gives 2 hours,
			// 184 % ... i.e. (7384 % 3600) / 60 = 3 and 7384 % 60 = 4, so "0002:03:04".
			i = nTime / 3600;
			if (i > 35996400)
				i = 35996400;
			string szTime = i.ToString("0000") + ":";
			i = (nTime % 3600)/60;
			szTime += i.ToString("00") + ":";
			i = nTime % 60;
			szTime += i.ToString("00");
			return szTime;
			
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private int StringToTimeKS108(object objTime)
		{
			// -32000 is returned for every input that cannot be parsed, matching the placeholder
			// timeStringKS108 writes.
			int i = -32000;
			int min = 0, sec = 0;
			try
			{
				// Only actual string objects are parsed; boxed numbers or any other type give
				// -32000.
				if (objTime == null || objTime.GetType() != typeof(string))
					return -32000;

				string time = (string)objTime;
				if (time == null || time.Trim() == "" || time.Trim() == "___:__")
					return -32000;

				// Underscores become spaces so a partly filled mask parses: "_12:3_" splits into "
				// 12" and "3 ", which Convert.ToInt32 accepts with the surrounding blanks, giving
				// 12 * 60 + 3 = 723. Parts after the second are ignored.
				string strTime = time.Replace('_', ' ');
				string[] Parts = strTime.Split(':');
				if (Parts.Length < 2)
					return -32000;

				// A part made only of blanks, such as the minutes in "___:05", makes
				// Convert.ToInt32 throw, so the catch returns -32000; StringToTime treats such
				// parts as zero instead.
				min = Convert.ToInt32(Parts[0])*60;
				sec = Convert.ToInt32(Parts[1]);
				i = min + sec;
			}
			catch (Exception ex)
			{
				// Non-digit text or overflow is logged and reported as -32000 instead of reaching
				// the grid.
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED14) Exception: " + ex.Message);
				return -32000;
			}
			return i;
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private int StringToTime(object objTime)
		{
			int i = -32000;
			int sec = 0, min = 0, h = 0;
			try
			{
				if (objTime == null || objTime.GetType() != typeof(string))
					return -32000;

				string time = (string)objTime;
				if (time == null || time.Trim() == "" || time.Trim() == "___:__:__")
					return -32000;

				string strTime = time.Replace('_', ' ');
				string[] Parts = strTime.Split(':');
				// Three colon-separated parts are required; "01:02" returns -32000.
				if (Parts.Length < 3)
					return -32000;

				// Each blank part counts as zero, so "___:05:__" becomes 0 + 300 + 0 = 300
				// seconds.
				if (String.IsNullOrEmpty(Parts[0].Trim()))
					h = 0;
				else
					h = Convert.ToInt32(Parts[0]) * 3600;
				if (String.IsNullOrEmpty(Parts[1].Trim()))
					min = 0;
				else
					min = Convert.ToInt32(Parts[1]) * 60;
				if (String.IsNullOrEmpty(Parts[2].Trim()))
					sec = 0;
				else
					sec = Convert.ToInt32(Parts[2]);

				// "001:02:05" gives 3600 + 120 + 5 = 3725, the reverse of timeString.
				i = h + min + sec;
			}
			catch (Exception ex)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED15) Exception: " + ex.Message);
				return -32000;
			}
			return i;
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private CheckEnum GetCheckValue(object value, int bitNr)
		{
			int bitWert = 0;
			int nVal = 0;
			// bitNr is 1-based: bit 1 has weight 1 and bit 3 has weight 4. A bitNr below 1 or a
			// null value reads as Unchecked.
			if (bitNr < 1 || value == null)
				return CheckEnum.Unchecked;

			// value must be convertible to an integer; nothing in this method catches a failed
			// conversion.
			nVal = Convert.ToInt32(value);
			bitWert = Convert.ToInt32(Math.Pow(2,(bitNr-1)));
			// For value 5 and bitNr 3 the weight is 4 and 5 & 4 = 4, so Checked; for bitNr 2 the
			// weight is 2 and 5 & 2 = 0, so Unchecked.
			if ((nVal & bitWert) == bitWert)
				return CheckEnum.Checked;

			return CheckEnum.Unchecked;
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private int ConvertBitToValue(CheckEnum value, int bitNr)
		{
			int bitWert = 0;
			int newVal = 0;
			if (bitNr < 1)
				return 0;

			// Only the single bit's weight or zero is returned, so a flag word is rebuilt by
			// summing the results per bit: Checked at bitNr 3 gives 4, at bitNr 1 gives 1,
			// together 5.
			bitWert = Convert.ToInt32(Math.Pow(2, (bitNr - 1)));
			if (value == CheckEnum.Checked)
				newVal = bitWert;
			else
				newVal = 0;
			return newVal;
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private float GetInputFieldValue(object value, float defaultVal)
		{
			// defaultVal is formatted with one decimal so the character at index 1 reveals the
			// current culture's decimal separator. This holds when defaultVal has one leading
			// digit, e.g. 5 gives "5,0" or "5.0"; for 12 the character is '2' and the input text
			// is converted unchanged.
			float inValue = defaultVal;
			string szTest = inValue.ToString("0.0");
			try
			{
				if (value == null)
					return defaultVal;

				if (value.GetType() == typeof(string))
				{
					if (((string)value).Trim() == "")
						return defaultVal;

					string sz1 = (string)value;
					// With a comma culture "2.5" becomes "2,5", and with a point culture "2,5"
					// becomes "2.5", so either separator is accepted before the culture-dependent
					// Convert.ToSingle.
					if (szTest.Substring(1, 1) == ",")
						sz1 = sz1.Replace(".", ",");
					else
						if (szTest.Substring(1, 1) == ".")
						sz1 = sz1.Replace(",", ".");

					inValue = Convert.ToSingle(sz1);
				}
				else
					inValue = Convert.ToSingle(value);
				return inValue;
			}
			catch (Exception ex1)
			{
				// A failed conversion is logged and shown to the user, and the method then returns
				// 0 rather than defaultVal.
				TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED16) Exception: " + ex1.Message);
				TordeVel.MESSAGE.Exception(value.ToString() + " " + ex1.Message);
			}
			return 0.0f;
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private void c1FG_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Scroll position and visible row count are captured before the read, make and fill
			// calls below, which can change the grid's rows, and are used afterwards to restore
			// the view.
			int frozenCol = c1FG.LeftCol;
			int frozenRow = c1FG.TopRow;
			int visibleRows = NoOfVisibleRows();

			// KS108 reads the whole grid; ETH passes the edited row and the row after it; ISO1745
			// passes the edited row and column.
			if(m_ProgType == PROGRAMMERTYPE.KS108)
			{//KS108		
				// The grid is read first so the edited value is taken before the grid is rebuilt
				// and filled again, then the diagram is redrawn from the result.
				ReadEditorGridKS108();		
				MakeEditorGridKS108();		
				FillEditorGridKS108();
				MakeProgLineDiagramKS108();
			}
			else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
			{//ETH		
				if (m_DeviceType == TordeVel.DEVICETYPE.E3504 || m_DeviceType == TordeVel.DEVICETYPE.E3508)
				{
					ReadEditorGrid3504(e.Row, e.Row + 1);
					MakeEditorGrid3504();
					FillEditorGrid3504();
					FillAddParameterGrid();
					MakeProgLineDiagram3504();
				}
				else
				{
					ReadEditorGrid2404(e.Row, e.Row + 1);
					MakeEditorGrid2404();
					FillEditorGrid2404();
					FillAddParameterGrid();
					MakeProgLineDiagram2404();
				}
			}
			else
			{//ISO1745	
				ReadEditorGrid(e.Row, e.Col);		
				FillEditorGrid();
				FillAddParameterGrid();
				MakeProgLineDiagram();
			}

			// Column widths are recalculated first, then the saved top row and left column are
			// restored, and ShowCell scrolls only if the edited cell is still out of view.
			c1FG.AutoSizeCols();
			c1FG.TopRow = frozenRow;
			c1FG.LeftCol = frozenCol;
			c1FG.ShowCell(e.Row, e.Col);

			// AutosizeTable runs only when the number of visible rows differs from before the
			// edit.
			if(visibleRows != NoOfVisibleRows())
				AutosizeTable();
		}

		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private void c1FG_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			CellRange cr;

			// A cell is locked when its range UserData is a boxed Int16 equal to DONT_EDIT; the
			// same number stored as another type does not block editing.
			cr = c1FG.GetCellRange(e.Row, e.Col, e.Row, e.Col);
			if (cr.UserData != null && cr.UserData.GetType() == typeof(System.Int16) && (short)cr.UserData == DONT_EDIT)
			{
				e.Cancel = true;
			}
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

		private void c1FG_RowColChange(object sender, System.EventArgs e)
		{
		}

		private void c1FG_EnterCell(object sender, System.EventArgs e)
		{
		}
		#endregion

		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		#region Menu/Toolbar-Event
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Zeigt die Hilfe-Kapitel
		/// </summary>
		/// <param name="sender">hlpContentMI</param>
		/// <param name="e"></param>
		private void HlpContentMI_Click(object sender, System.EventArgs e)
		{
			// Opens the help file named by helpProvider1.HelpNamespace at its table of contents.
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.TableOfContents); 		
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Zeigt den Hilfe-Index
		/// </summary>
		/// <param name="sender">hlpIndexMI</param>
		/// <param name="e"></param>
		private void HlpIndexMI_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.Index); 		
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Starten FormHilfeSuchen
		/// </summary>
		/// <param name="sender">hlpSearchMI</param>
		/// <param name="e"></param>
		private void HlpSearchMI_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.Find); 		
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Zeigt den Dialog Lizenzinformationen an
		/// </summary>
		/// <param name="sender">licenseMI</param>
		/// <param name="e"></param>
		private void LicenseMI_Click(object sender, System.EventArgs e)
		{
			// Modal licence dialog, localised with m_CultureString and told the SoftwareType.
			TordeVel.LicenseInfo liDlg = new TordeVel.LicenseInfo(m_CultureString, SoftwareType);
			liDlg.ShowDialog();
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Zeigt den Info-Dialog an
		/// </summary>
		/// <param name="sender">aboutMI</param>
		/// <param name="e"></param>
		private void AboutMI_Click(object sender, System.EventArgs e)
		{
			// The version text is read from the running assembly's version.
			string szVersion = "Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

			TordeVel.AboutDlg aboutDlg = new TordeVel.AboutDlg("PELRAVELPrgEdVers4", szVersion,  
				System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true), m_CultureString);	
			aboutDlg.ShowDialog();
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// AboutMI_Click
		/// </summary>
		/// aboutTLB-button
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AboutTLB_Click(object sender, System.EventArgs e)
		{
			// The toolbar button reuses the menu handler.
			AboutMI_Click(sender, e);
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Programm in die Datenbank schreiben
		/// </summary>
		/// <param name="sender">save-button auf der Symbolleiste</param>
		/// <param name="e"></param>
		private void SaveMI_Click(object sender, System.EventArgs e)
		{
			// Each branch reads the grid, saves under the current program (null name, recipe
			// number 0), then redraws the diagram; the ETH and ISO1745 branches also read the
			// additional-parameter grid before saving.
			if(m_ProgType == PROGRAMMERTYPE.KS108)
			{//KS108		
				ReadEditorGridKS108();		
				SaveKS108ToDatabase(null, 0);
				MakeProgLineDiagramKS108();
			}
			else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
			{//ETH		
				if (m_DeviceType == TordeVel.DEVICETYPE.E3504 || m_DeviceType == TordeVel.DEVICETYPE.E3508)
				{
					// All segments from 0 to m_AnzSegmente are read, unlike AfterEdit which reads
					// only the edited row range.
					ReadEditorGrid3504(0, m_AnzSegmente);
					ReadAddParaGrid();
					Save3504ToDatabase(null, 0);
					MakeProgLineDiagram3504();
				}
				else
				{
					ReadEditorGrid2404(0, m_AnzSegmente);
					ReadAddParaGrid();
					Save2404ToDatabase(null, 0);
					MakeProgLineDiagram2404();
				}
			}
			else
			{//ISO1745
				ReadEditorGrid(-1, -1);
				ReadAddParaGrid();
				SaveToDatabase(null);
				MakeProgLineDiagram();
			}
			// Runs after every program type's save.
			SetButtonsAndVariables();
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// aktuelles Programm mit einem neuen Namen in die Datenbank schreiben
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveAsMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Without a selected program nothing is saved.
				if(ProgramComboBox.SelectedIndex < 0)
					return;

				// bInitDone is set false for the whole operation and set true again both after the
				// try block and after the catch, so an exception does not leave it false.
				bInitDone = false;
				string szProg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
				szProg = szProg.Trim();
				// With no programmer selected this indexer throws, and the catch below reports the
				// error.
				string szProgrammer = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];

				NewProgram npDlg = new NewProgram(m_CultureString);
				int nProgCount = ProgramComboBox.Items.Count;
				if (ProgramComboBox.SelectedIndex >= 0)
					npDlg.progNameTB.Text = ProgramComboBox.Items[ProgramComboBox.SelectedIndex].ToString();
				else
					npDlg.progNameTB.Text = "ProgNo" + nProgCount.ToString("000");
				// The segment-count controls are hidden; the dialog asks only for a name, plus a
				// recipe number for KS108.
				npDlg.label1.Visible = false;
				npDlg.label2.Visible = false;
				npDlg.NoSegmComboBox.Visible = false;

				if(m_ProgType != PROGRAMMERTYPE.KS108)	
				{
					npDlg.RezeptNrComboBox.Visible = false;
					npDlg.labelRezeptNr.Visible = false;
				}
				else
				{
					// Offers every three-digit recipe number from 001 to 999 that PNrComboBox does
					// not already contain as exact text; the first free one is preselected.
					for (int i = 1; i < 1000; i++)
					{
						string szRezeptNr = i.ToString("000");
						if(PNrComboBox.FindStringExact(szRezeptNr) == -1)
							npDlg.RezeptNrComboBox.Items.Add(szRezeptNr);
					}
				}
				if (npDlg.RezeptNrComboBox.Items.Count > 0)
					npDlg.RezeptNrComboBox.SelectedIndex = 0;
			
				if(npDlg.ShowDialog() == DialogResult.OK)
				{		
					string szNewProg = npDlg.progNameTB.Text;
					short nPNr = 0;
					if (npDlg.RezeptNrComboBox.SelectedIndex >= 0)
						nPNr = Convert.ToInt16(npDlg.RezeptNrComboBox.Items[npDlg.RezeptNrComboBox.SelectedIndex]);

					if(m_ProgType == PROGRAMMERTYPE.KS108)
					{//KS108
						ReadEditorGridKS108();		
						SaveKS108ToDatabase(szNewProg, nPNr);

						// After saving under the new name the editor is reloaded with that name
						// and recipe number before the diagram is drawn.
						InitProgramEditor(szNewProg, szProgrammer, nPNr, true, false);
						MakeProgLineDiagramKS108();
					}
					else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
					{//ETH
						// ETH programs are always saved and reloaded with recipe number 1,
						// whatever the dialog returned.
						nPNr = 1;
						if (m_DeviceType == TordeVel.DEVICETYPE.E3504 || m_DeviceType == TordeVel.DEVICETYPE.E3508)
						{
							ReadEditorGrid3504(0, m_AnzSegmente);
							ReadAddParaGrid();
							Save3504ToDatabase(szNewProg, nPNr);
							InitProgramEditor(szNewProg, szProgrammer, nPNr, true, false);
							MakeProgLineDiagram3504();
						}
						else
						{
							ReadEditorGrid2404(0, m_AnzSegmente);
							ReadAddParaGrid();
							Save2404ToDatabase(szNewProg, nPNr);
							InitProgramEditor(szNewProg, szProgrammer, nPNr, true, false);
							MakeProgLineDiagram2404();
						}
					}
					else
					{//ISO1745
						ReadEditorGrid(-1, -1);
						ReadAddParaGrid();
						SaveToDatabase(szNewProg);					
						InitProgramEditor(szNewProg, szProgrammer, nPNr, true, false);
						MakeProgLineDiagram();
					}
					SetButtonsAndVariables();
				}
				bInitDone = true;
			}
			catch(Exception ex)
			{
				TordeVel.MESSAGE.Exception(ex.Message);
			}
			bInitDone = true;
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Die EdiGrid für ein neues Programm bereitstellen;
		/// es wird in die Datentabelle noch nichts geschrieben
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NewMI_Click(object sender, System.EventArgs e)
		{
			// szProgrammer stays null when no programmer is selected and is passed on as null to
			// InitProgramEditor.
			string szProgrammer = null;
			if (ProgrammerComboBox.SelectedIndex >= 0)
				szProgrammer = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];

			if(m_ProgType == PROGRAMMERTYPE.KS108)
			{//KS108
				NewProgram npDlg = new NewProgram(m_CultureString);
				int nProgCount = ProgramComboBox.Items.Count;
				if (ProgramComboBox.SelectedIndex >= 0)				
					npDlg.progNameTB.Text = ProgramComboBox.Items[ProgramComboBox.SelectedIndex].ToString();
				else
					npDlg.progNameTB.Text = "RezeptNr" + nProgCount.ToString("000");
				// KS108 names are limited to 40 characters; the ETH and ISO1745 dialogs allow 50.
				npDlg.progNameTB.MaxLength = 40;
				npDlg.RezeptNrComboBox.Items.Clear();
				for (int i = 1; i < 1000; i++)
				{
					string szRezeptNr = i.ToString("000");
					if(PNrComboBox.FindStringExact(szRezeptNr) == -1)
						npDlg.RezeptNrComboBox.Items.Add(szRezeptNr);
				}
				if (npDlg.RezeptNrComboBox.Items.Count > 0)
					npDlg.RezeptNrComboBox.SelectedIndex = 0;
			
				if(npDlg.ShowDialog() == DialogResult.OK)
				{		
					string szNewRezeptNr = npDlg.progNameTB.Text;
					int nNewIndex = -1;
					// Without a segment choice GBCYCLES_COL is used; a chosen count gets one
					// added, so picking 10 gives 11.
					short segments = GBCYCLES_COL;
					short nPNr = 0;
					if (npDlg.RezeptNrComboBox.SelectedIndex >= 0)
					{
						nPNr = Convert.ToInt16(npDlg.RezeptNrComboBox.Items[npDlg.RezeptNrComboBox.SelectedIndex]);
						// The chosen recipe number is added to PNrComboBox here, and its index
						// found again by exact text for selection below.
						PNrComboBox.Items.Add(nPNr.ToString("000"));
						nNewIndex = PNrComboBox.FindStringExact(nPNr.ToString("000"));
					}
					if (npDlg.NoSegmComboBox.SelectedIndex >= 0)
						segments = (short)(Convert.ToInt16(npDlg.NoSegmComboBox.Items[npDlg.NoSegmComboBox.SelectedIndex]) + 1);
					// A program is created only with a non-blank name and a recipe number that was
					// found in PNrComboBox; with no free number nothing is created.
					if(szNewRezeptNr != null && szNewRezeptNr.Trim() != "" && nNewIndex >= 0)
					{
						// Unsaved edits are offered for saving while the old program is still
						// selected, before the combo boxes are switched to the new entry.
						if (bCellsChanged)
						{
							if(ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"),
								MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
								SaveMI_Click(sender, e);
						}

						szNewRezeptNr = szNewRezeptNr.Trim();
						// bInitDone stays false from here until InitProgramEditor has loaded the
						// new program.
						bInitDone = false;
						ProgramComboBox.Items.Add(szNewRezeptNr);
						ProgramComboBox.SelectedIndex = ProgramComboBox.Items.Count-1;
						PNrComboBox.SelectedIndex = nNewIndex;
						// Yes saves the current grid content under the new name and number; No
						// clears the program and creates default segments first.
						if (ShowMessage(m_Res.GetString("ASK_USEPROGRAM"), m_Res.GetString("MSG_SAFETY"),
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							SaveKS108ToDatabase(szNewRezeptNr, nPNr);
						}
						else
						{
							ClearKS108Program();
							InitDefaultSegments(segments);
							SaveKS108ToDatabase(szNewRezeptNr, nPNr);
						}

						
						InitProgramEditor(szNewRezeptNr, szProgrammer, nPNr, true, false);
						SetButtonsAndVariables();
						bInitDone = true;
						return;
					}
				}
			}
			else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
			{//ETH
				NewProgram npDlg = new NewProgram(m_CultureString);
				int nProgCount = ProgramComboBox.Items.Count;
				npDlg.progNameTB.Text = "ProgNo" + nProgCount.ToString("000");
				npDlg.progNameTB.MaxLength = 50;
				npDlg.RezeptNrComboBox.Visible = false;
				npDlg.labelRezeptNr.Visible = false;
				npDlg.label1.Visible = false;
				npDlg.label2.Visible = false;
				npDlg.NoSegmComboBox.Visible = false;

				if(npDlg.ShowDialog() == DialogResult.OK)
				{		
					string szNewProg = npDlg.progNameTB.Text;
					if(szNewProg != null && szNewProg.Trim() != "")
					{
						if (bCellsChanged)
						{
							if(ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"),
								MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
								SaveMI_Click(sender, e);
						}

						szNewProg = szNewProg.Trim();
						bInitDone = false;
						ProgramComboBox.Items.Add(szNewProg);
						ProgramComboBox.SelectedIndex = ProgramComboBox.Items.Count-1;
						// 3504/3508 programs start cleared; other ETH devices start with
						// m_AnzSegmente default segments. Both are saved with recipe number 0 and
						// reloaded with -1.
						if (m_DeviceType == TordeVel.DEVICETYPE.E3504 || m_DeviceType == TordeVel.DEVICETYPE.E3508)
						{
							ClearProgram350x();
							Save3504ToDatabase(szNewProg, 0);
						}
						else
						{
							Init240xDefaultSegments(m_AnzSegmente);
							Save2404ToDatabase(szNewProg, 0);
						}
						
						InitProgramEditor(szNewProg, szProgrammer, -1, true, false);
						SetButtonsAndVariables();

						bInitDone = true;
						return;
					}
				}
			}
			else
			{//ISO1745
				NewProgram npDlg = new NewProgram(m_CultureString);
				int nProgCount = ProgramComboBox.Items.Count;
				npDlg.progNameTB.Text = "ProgNo" + nProgCount.ToString("000");
				npDlg.progNameTB.MaxLength = 50;
				npDlg.RezeptNrComboBox.Visible = false;
				npDlg.labelRezeptNr.Visible = false;
				npDlg.label1.Visible = false;
				npDlg.label2.Visible = false;
				npDlg.NoSegmComboBox.Visible = false;

				if(npDlg.ShowDialog() == DialogResult.OK)
				{		
					string szNewProg = npDlg.progNameTB.Text;
					if(szNewProg != null && szNewProg.Trim() != "")
					{
						if (bCellsChanged)
						{
							if(ShowMessage(m_Res.GetString("ASK_SAVEPROG"), m_Res.GetString("MSG_SAFETY"),
								MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
								SaveMI_Click(sender, e);
						}

						szNewProg = szNewProg.Trim();
						bInitDone = false;
						ProgramComboBox.Items.Add(szNewProg);
						ProgramComboBox.SelectedIndex = ProgramComboBox.Items.Count-1;
						// ISO1745 programs always start cleared before the first save under the
						// new name.
						ClearProgram();
						SaveToDatabase(szNewProg);
						
						InitProgramEditor(szNewProg, szProgrammer, -1, true, false);
						SetButtonsAndVariables();

						bInitDone = true;
					}
				}
			}
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		/// <summary>
		/// Löscht das ausgewählte Programm aus der Datenbank
		/// </summary>
		/// <param name="sender">DeleteProgMI</param>
		/// <param name="e"></param>
		private void DeleteProgMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				string szProgrammer = null;
				if (ProgrammerComboBox.SelectedIndex >= 0)
					szProgrammer = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];

				// KS108 reloads with recipe number -1, the other types with 0; all pass a null
				// name to InitProgramEditor.
				if (m_ProgType == PROGRAMMERTYPE.KS108)
				{//KS108
					DeleteProgKS108(e);
				
					bInitDone = false;					
					InitProgramEditor(null, szProgrammer, -1, true, false);
					bInitDone = true;
					return;
				}
				if (m_ProgType == PROGRAMMERTYPE.ETH350x)
				{//ETH
					if (m_DeviceType == TordeVel.DEVICETYPE.E3504 || m_DeviceType == TordeVel.DEVICETYPE.E3508)
						DeleteProg350x(false);
					else
						DeleteProg240x(false);
					bInitDone = false;					
					InitProgramEditor(null, szProgrammer, 0, true, false);
					bInitDone = true;
				}
				else
				{//ISO1745
					DeleteProgISO1745(false);
				
					bInitDone = false;					
					InitProgramEditor(null, szProgrammer, 0, true, false);
					bInitDone = true;
				}
			}
			catch(Exception ex)
			{
				// bInitDone is restored here because an exception skips the reset in the try
				// block.
				TordeVel.MESSAGE.Exception(ex.Message);
				bInitDone = true;
			}
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		private void DeleteProgISO1745(bool bDontShowMsg)
		{
			string szMsg = m_Res.GetString("MSG_DELETEPROG");
			try
			{
				if (ProgramComboBox.SelectedIndex < 0)
					return;

				string szProg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
				szProg = szProg.Trim();

				DialogResult dlgr = DialogResult.No;
				// bDontShowMsg true skips the question and deletes directly.
				if (bDontShowMsg)
					dlgr = DialogResult.Yes;
				else
					dlgr = ShowMessage(szMsg, szProg, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (dlgr == DialogResult.Yes)
				{						
					// Opens the program database file with the .cdb extension, using the program
					// file and path plus the configured base and data directories.
					TordeVel.DatabaseAccess dB = new TordeVel.DatabaseAccess(new TordeVel.DBFILE() { FileName = m_ProgramFile,
						Path = m_ProgramPath, ExecutingAssembly = Application.ExecutablePath, BaseDir = m_ConfigData.CnfData.szBaseDir, SubDir = m_ConfigData.CnfData.szDataDir },
						false, 1, 1, m_CultureString, ".cdb");
					if (dB != null)
					{						
						System.Data.DataTable dT = null;
						// Single quotes in the name are doubled so a name containing an apostrophe
						// still forms a valid string literal.
						string stmt = "SELECT * FROM Spuren WHERE ProgName = '" + szProg.Replace("'", "''") + "'";
						if (dB.GetDataTableForWriting(ref dT, stmt, "Spuren"))
						{
							if (dT != null)
							{
								// delete all rows of the program
								foreach (DataRow dR in dT.Rows)
								{
									// DataRow.Delete only marks each row; CloseForWriting with the
									// same table name follows once all rows are marked.
									dR.Delete();
								}
							dB.CloseForWriting("Spuren");
							}
						}
						// The database is closed whether or not the select returned a table.
						dB.CloseDB();						
					}
				}
			}
			catch(Exception ex)
			{
				TordeVel.MESSAGE.Exception(ex.Message);
			}
		}
		// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
		private void DeleteProgKS108(EventArgs e)
		{
			string szMsg = m_Res.GetString("MSG_DELETEPROG");
			try
			{
				if (ProgramComboBox.SelectedIndex < 0)				
					return;				
				// Both a program and a recipe number must be selected, since rows are matched by
				// both.
				if (PNrComboBox.SelectedIndex < 0)										
					return;
				
				short nPNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);				
				string szProg = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
				szProg = szProg.Trim();

				if (ShowMessage(szMsg, szProg, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{	
					#region Kurven löschen
					TordeVel.DatabaseAccess dB = new TordeVel.DatabaseAccess(new TordeVel.DBFILE() { FileName = m_ProgramFile,
						Path = m_ProgramPath, ExecutingAssembly = Application.ExecutablePath, BaseDir = m_ConfigData.CnfData.szBaseDir, SubDir = m_ConfigData.CnfData.szDataDir },
						false, 1, 1, m_CultureString, ".cdb");
					if (dB != null)
					{	
						System.Data.DataTable dT = null;
						// Analog curves are deleted first, then digital curves, each matched by
						// name and recipe number.
						string stmt = "SELECT * FROM SpurenKS108Analog WHERE ProgName = '" + szProg.Replace("'", "''") + "' AND RezeptNr = " + nPNr.ToString();
						if (dB.GetDataTableForWriting(ref dT, stmt, "SpurenKS108Analog"))
						{
							if (dT != null)
							{
								// delete all rows of the program
								foreach (DataRow dR in dT.Rows)
								{
									dR.Delete();
								}
								dB.CloseForWriting("SpurenKS108Analog");
							}
						}
						// The first table is disposed and dT reset before it is reused for the
						// digital table.
						if (dT != null)
							dT.Dispose();
						dT = null;
						stmt = "SELECT * FROM SpurenKS108Digital WHERE ProgName = '" + szProg.Replace("'", "''") + "' AND RezeptNr = " + nPNr.ToString();
						if (dB.GetDataTableForWriting(ref dT, stmt, "SpurenKS108Digital"))
						{
							if (dT != null)
							{
								// delete all rows of the program
								foreach (DataRow dR in dT.Rows)
								{
									dR.Delete();
								}
								dB.CloseForWriting("SpurenKS108Digital");
							}
						}
						dB.CloseDB();
					}
					#endregion
					// After the curve rows, the recipe entry itself is removed for the same name
					// and number.
					DeleteRezeptInKS108(szProg, nPNr);
				}
			}
			catch(Exception ex)
			{
				TordeVel.MESSAGE.Exception(ex.Message);
			}
		}
		#endregion
	}
}
