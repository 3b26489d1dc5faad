/*
 * Holds the editor form's context-menu, chart and grid event handlers. Zooming c1Chart2 pushes
 * both charts' current axis ranges onto the ZoomData2 and ZoomData stacks and copies the new X
 * range to c1Chart1; the unzoom items pop those stacks. Segment edits, renames and language
 * switches read the grids back into program data first, then rebuild the grids and line diagram
 * for the current programmer type, with bInitDone cleared during the rebuild. GetProgrammerGroups
 * fills m_Programmer from two programmer tables and a separate devices database, and that list is
 * handed to the KS108 file manager dialog.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Opc;			/* da: OPC.Da */
using Convert = System.Convert;
using Opc.Da;		/* da: OPC Data Access */

using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

using TordeVel;
using NorlaRel;

namespace GALMEVIA
{
	internal partial class ProgramEditor : System.Windows.Forms.Form
	{

		#region Zoom

		/// <summary>
		/// Undoes one zoom step on each chart separately: the newest saved range is restored and
		/// removed, so a chart with an empty stack keeps its axes. When both stacks are popped, the
		/// second block's menu settings replace the first's. Example: ZoomData2 holds two entries,
		/// so after the pop it holds one; Unzoom1MI is enabled and UnzoomAllMI keeps its earlier
		/// state, because the Count==1 branch does not touch it.
		/// </summary>
		private void Unzoom1MI_Click(object sender, EventArgs e)
		{
			ZOOM szoom;
			// The exact-type test means a top entry that is not a ZOOM is neither applied nor
			// removed.
			if(ZoomData.Count>0 && ZoomData[ZoomData.Count-1].GetType()==typeof(ZOOM))
			{
				szoom = (ZOOM)ZoomData[ZoomData.Count-1];
				c1Chart1.ChartArea.AxisX.Min = szoom.MinX;
				c1Chart1.ChartArea.AxisX.Max = szoom.MaxX;
				c1Chart1.ChartArea.AxisY.Min = szoom.MinY;
				c1Chart1.ChartArea.AxisY.Max = szoom.MaxY;
				c1Chart1.ChartArea.AxisY2.Min = szoom.MinY2;
				c1Chart1.ChartArea.AxisY2.Max = szoom.MaxY2;
				// Value label 0 is blanked and moved to the restored left edge of the X axis.
				c1Chart1.ChartArea.AxisX.ValueLabels[0].Text = "";
				c1Chart1.ChartArea.AxisX.ValueLabels[0].NumericValue = szoom.MinX;
				// Removing the entry only after it has been applied makes the next unzoom go one
				// step further back.
				ZoomData.RemoveAt(ZoomData.Count-1);
				if(ZoomData.Count<=0)
				{
					Unzoom1MI.Enabled = false;
					UnzoomAllMI.Enabled = false;
				}
				else if(ZoomData.Count==1)
				{
					Unzoom1MI.Enabled = true;
				}
				else if(ZoomData.Count>1)
				{
					Unzoom1MI.Enabled = true;
					UnzoomAllMI.Enabled = true;
				}
			}
			if(ZoomData2.Count>0 && ZoomData2[ZoomData2.Count-1].GetType()==typeof(ZOOM))
			{
				szoom = (ZOOM)ZoomData2[ZoomData2.Count-1];
				c1Chart2.ChartArea.AxisX.Min = szoom.MinX;
				c1Chart2.ChartArea.AxisX.Max = szoom.MaxX;
				c1Chart2.ChartArea.AxisY.Min = szoom.MinY;
				c1Chart2.ChartArea.AxisY.Max = szoom.MaxY;
				c1Chart2.ChartArea.AxisY2.Min = szoom.MinY2;
				c1Chart2.ChartArea.AxisY2.Max = szoom.MaxY2;
				c1Chart2.ChartArea.AxisX.ValueLabels[0].Text = "";
				c1Chart2.ChartArea.AxisX.ValueLabels[0].NumericValue = szoom.MinX;
				ZoomData2.RemoveAt(ZoomData2.Count-1);
				if(ZoomData2.Count<=0)
				{
					Unzoom1MI.Enabled = false;
					UnzoomAllMI.Enabled = false;
				}
				else if(ZoomData2.Count==1)
				{
					Unzoom1MI.Enabled = true;
				}
				else if(ZoomData2.Count>1)
				{
					Unzoom1MI.Enabled = true;
					UnzoomAllMI.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Applies every saved range from newest to oldest, so each chart ends on its oldest entry,
		/// the range before its first zoom. Example: with entries [A, B, C], C is applied first,
		/// then B, then A, and the axes finish on A. Both stacks are then cleared and both unzoom
		/// items disabled.
		/// </summary>
		private void UnzoomAllMI_Click(object sender, EventArgs e)
		{
			ZOOM szoom;
			for(int i = ZoomData.Count-1; i>= 0; i--)
			{
				if(ZoomData.Count>0 && ZoomData[i].GetType()==typeof(ZOOM))
				{
					szoom = (ZOOM)ZoomData[i];
					c1Chart1.ChartArea.AxisX.Min = szoom.MinX;
					c1Chart1.ChartArea.AxisX.Max = szoom.MaxX;
					c1Chart1.ChartArea.AxisY.Min = szoom.MinY;
					c1Chart1.ChartArea.AxisY.Max = szoom.MaxY;
					c1Chart1.ChartArea.AxisY2.Min = szoom.MinY2;
					c1Chart1.ChartArea.AxisY2.Max = szoom.MaxY2;
					c1Chart1.ChartArea.AxisX.ValueLabels[0].Text = "";
					c1Chart1.ChartArea.AxisX.ValueLabels[0].NumericValue = szoom.MinX;
				}

			}
			if(ZoomData.Count>0)
				ZoomData.Clear();

			for(int i = ZoomData2.Count-1; i>= 0; i--)
			{
				if(ZoomData2.Count>0 && ZoomData2[i].GetType()==typeof(ZOOM))
				{
					szoom = (ZOOM)ZoomData2[i];
					c1Chart2.ChartArea.AxisX.Min = szoom.MinX;
					c1Chart2.ChartArea.AxisX.Max = szoom.MaxX;
					c1Chart2.ChartArea.AxisY.Min = szoom.MinY;
					c1Chart2.ChartArea.AxisY.Max = szoom.MaxY;
					c1Chart2.ChartArea.AxisY2.Min = szoom.MinY2;
					c1Chart2.ChartArea.AxisY2.Max = szoom.MaxY2;
					c1Chart2.ChartArea.AxisX.ValueLabels[0].Text = "";
					c1Chart2.ChartArea.AxisX.ValueLabels[0].NumericValue = szoom.MinX;
				}
			}
			if(ZoomData2.Count>0)
				ZoomData2.Clear();

			Unzoom1MI.Enabled = false;
			UnzoomAllMI.Enabled = false;
		}

		/// <summary>
		/// Moves value label 0 on both charts back to the current X minimum without changing any
		/// axis range.
		/// </summary>
		private void ResetLineMI_Click(object sender, EventArgs e)
		{
			Area a = c1Chart1.ChartArea;
			a.AxisX.ValueLabels[0].Text = "";
			a.AxisX.ValueLabels[0].NumericValue = c1Chart1.ChartArea.AxisX.Min;

			a = c1Chart2.ChartArea;
			a.AxisX.ValueLabels[0].Text = "";
			a.AxisX.ValueLabels[0].NumericValue = c1Chart2.ChartArea.AxisX.Min;
		}
		#endregion

		#region properties Edit

		private void ShowPropMI_Click(object sender, EventArgs e)
		{
		}

		private void DontShowPropMI_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Asks for a new name and, on OK with a non-empty name, saves the grid contents under that
		/// name, removes the old program and reopens the editor on the new one. A recipe-number
		/// text that is not a valid Int16, or an empty PNrComboBox selection, throws; the catch
		/// shows the message and sets bInitDone back to true.
		/// </summary>
		private void RenameReceipeMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				NewNameForm frm;

				// With no program selected there is nothing to rename.
				if(ProgramComboBox.SelectedIndex < 0)
					return;

				frm = new NewNameForm(m_CultureString);

				frm.OldNameTB.Text = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                frm.RezeptNrTB.Text = (string)PNrComboBox.Items[PNrComboBox.SelectedIndex];

				// For non-KS108 types the number box is only hidden; its prefilled text is still
				// parsed on OK, so it must hold a number.
				if(m_ProgType != PROGRAMMERTYPE.KS108)
				{
					frm.label3.Visible = false;
	                frm.RezeptNrTB.Visible = false;

					if(m_ProgType == PROGRAMMERTYPE.ETH350x)
					{
						// Both branches limit the new name to 50 characters.
						frm.newNameTB.MaxLength = 50;
					}
					else
					{
						frm.newNameTB.MaxLength = 50;
					}
				}

				if(frm.ShowDialog()==DialogResult.OK)
				{
					String szNewName = frm.newNameTB.Text;
                    Int16 nPNr = Convert.ToInt16(frm.RezeptNrTB.Text);

					if((szNewName != null) && (szNewName.Length > 0))
					{
						// bInitDone stays false while grids are re-read and rebuilt. It is set to
						// true again afterwards, and also in the catch block, so an exception does
						// not leave it false.
						bInitDone = false;

						string szProgrammer = (string)ProgrammerComboBox.Items[ProgrammerComboBox.SelectedIndex];

						if(m_ProgType == PROGRAMMERTYPE.KS108)
						{
							// On KS108 the old program is deleted before the data is saved under
							// the new name.
							ReadEditorGridKS108();
							DeleteOldKS108Prog();

							SaveKS108ToDatabase(szNewName, nPNr);
                            InitProgramEditor(szNewName, szProgrammer, nPNr, true, false);
						}
						else if(m_ProgType == PROGRAMMERTYPE.ETH350x)
						{
							// E3504 and E3508 use the 3504 grid routines and other ETH350x devices
							// use the 2404 ones. Both save under the new name first and delete the
							// old program afterwards.
							if(m_DeviceType == DEVICETYPE.E3504 || m_DeviceType == DEVICETYPE.E3508)
							{
								// 3504
								ReadEditorGrid3504(0, m_AnzSegmente);             
								ReadAddParaGrid();
								Save3504ToDatabase(szNewName, nPNr);

								DeleteProg350x(true);

                                InitProgramEditor(szNewName, szProgrammer, nPNr, true, false);
							}
							else
							{
								// 2404
								ReadEditorGrid2404(0, m_AnzSegmente);             
								ReadAddParaGrid();
								Save2404ToDatabase(szNewName, nPNr);

								DeleteProg240x(true);

                                InitProgramEditor(szNewName, szProgrammer, nPNr, true, false);
							}
						}
						else
						{
							// SaveToDatabase takes only the name; nPNr is passed only to
							// InitProgramEditor here.
							ReadEditorGrid(-1,-1);             
							ReadAddParaGrid();
							SaveToDatabase(szNewName);
							DeleteProgISO1745(true);
                            InitProgramEditor(szNewName, szProgrammer, nPNr, true, false);
						}
						SetButtonsAndVariables();					// copy vars from selected program --> enable toolstrip buttons
					}
					bInitDone = true;
				}
			}
			catch(System.Exception ex)
			{
				MESSAGE.Exception(ex.Message);
				bInitDone = true;
			}
		}
		#endregion

		

		/// <summary>
		/// Runs when c1Chart2 is zoomed. Before the new range takes effect, it saves c1Chart2's
		/// current ranges on ZoomData2. It then replaces the requested Y range with the current
		/// one, so only X changes. Next it saves c1Chart1's ranges on ZoomData and gives c1Chart1
		/// the same new X range, keeping both charts aligned in time. Each call adds one entry to
		/// each stack.
		/// </summary>
		private void c1Chart2_Transform(object sender, TransformEventArgs e)
		{
			ZOOM szoom = new ZOOM();
			szoom.MinX = c1Chart2.ChartArea.AxisX.Min;
			szoom.MaxX = c1Chart2.ChartArea.AxisX.Max;
			szoom.MinY = c1Chart2.ChartArea.AxisY.Min;
			szoom.MaxY = c1Chart2.ChartArea.AxisY.Max;
			szoom.MinY2 = c1Chart2.ChartArea.AxisY2.Min;
			szoom.MaxY2 = c1Chart2.ChartArea.AxisY2.Max;

			e.MaxY = szoom.MaxY;
			e.MinY = szoom.MinY;

			ZoomData2.Add(szoom);
			if(ZoomData2.Count>0)
				Unzoom1MI.Enabled = true;
			else
				Unzoom1MI.Enabled = false;

			// Unzoom-all is offered only once at least two steps are stacked.
			if(ZoomData2.Count>1)
				UnzoomAllMI.Enabled = true;
			else
				UnzoomAllMI.Enabled = false;

			Area a = c1Chart2.ChartArea;
			a.AxisX.ValueLabels[0].Text = "";
			// Value label 0 follows the new left edge, e.MinX, on both charts.
			a.AxisX.ValueLabels[0].NumericValue = e.MinX;
			#region CHART 1

			szoom = new ZOOM();
			szoom.MinX = c1Chart1.ChartArea.AxisX.Min;
			szoom.MaxX = c1Chart1.ChartArea.AxisX.Max;

			szoom.MinY = c1Chart1.ChartArea.AxisY.Min;
			szoom.MaxY = c1Chart1.ChartArea.AxisY.Max;
			szoom.MinY2 = c1Chart1.ChartArea.AxisY2.Min;
			szoom.MaxY2 = c1Chart1.ChartArea.AxisY2.Max;


			c1Chart1.ChartArea.AxisX.Min = e.MinX;
			c1Chart1.ChartArea.AxisX.Max = e.MaxX;

			ZoomData.Add(szoom);
			if(ZoomData.Count>0)
				Unzoom1MI.Enabled = true;
			else
				Unzoom1MI.Enabled = false;

			if(ZoomData.Count>1)
				UnzoomAllMI.Enabled = true;
			else
				UnzoomAllMI.Enabled = false;

			a = c1Chart1.ChartArea;
			a.AxisX.ValueLabels[0].Text = "";
			a.AxisX.ValueLabels[0].NumericValue = e.MinX;

			#endregion

		}

		#region FlexGrid Edit

		/// <summary>
		/// Grid rows 0 and 1 precede the segments, so the segment index is RowSel minus 2; for
		/// example, row 2 is segment 0. Only KS108 actually inserts a segment; other types just
		/// re-read and redraw. Any pending copy source is discarded first.
		/// </summary>
		private void insertSegmMI_Click(object sender, EventArgs e)
		{
			int pos = c1FG.RowSel;
			insertCopyOfSegmMI.Enabled = false;
			copyFromPos = -1;
			if(pos>1 && pos < c1FG.Rows.Count)
			{
				if(m_ProgType == PROGRAMMERTYPE.KS108)
				{
					ReadEditorGridKS108();
					InsertSegment(pos - 2, -1);
					MakeEditorGridKS108();
					FillEditorGridKS108();
					MakeProgLineDiagramKS108();
				}
				else
				{
					ReadEditorGrid(-1, -1);
					FillEditorGrid();
					FillAddParameterGrid();
					MakeProgLineDiagram();
				}
			}
		}

		/// <summary>
		/// Asks for confirmation, removes the selected row from the grid and lowers m_AnzSegmente,
		/// which never drops below zero. The grid is read back after the removal, so the rebuilt
		/// data no longer contains that segment.
		/// </summary>
		private void deleteSegmMI_Click(object sender, EventArgs e)
		{
			insertCopyOfSegmMI.Enabled = false;
			copyFromPos = -1;
			string szMsg = m_Res.GetString("MSG_DELETESEGM");
			string szCap = m_Res.GetString("MSG_SAFETY");

			if(ShowMessage(szMsg, szCap, MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes)
			{
				int pos = c1FG.RowSel;
				c1FG.RemoveItem(pos);
				if(m_AnzSegmente>0)
					m_AnzSegmente--;

				if(m_ProgType == PROGRAMMERTYPE.KS108)
				{
					ReadEditorGridKS108();
					MakeEditorGridKS108();
					FillEditorGridKS108();
					MakeProgLineDiagramKS108();
				}
				else
				{
					ReadEditorGrid(-1, -1);
					FillEditorGrid();
					FillAddParameterGrid();
					MakeProgLineDiagram();
				}
			}
		}

		/// <summary>
		/// Records the selected segment as the copy source. pos&gt;2 excludes row 2, because
		/// segment 0 would fail the copyFromPos&gt;0 test in insertCopyOfSegmMI_Click. Example: row
		/// 5 gives copyFromPos 3.
		/// </summary>
		private void copySegmMI_Click(object sender, EventArgs e)
		{
			int pos = c1FG.RowSel;

			if(pos>2 && pos < c1FG.Rows.Count)
			{
				insertCopyOfSegmMI.Enabled = true;
				copyFromPos = pos - 2;
			}
		}

		private void c1FG_SelChange(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Inserts a copy of segment copyFromPos in front of the selected segment (KS108 only). The
		/// source is kept until an insert or delete resets it, so one copy can be pasted several
		/// times.
		/// </summary>
		private void insertCopyOfSegmMI_Click(object sender, System.EventArgs e)
		{
			int pos = c1FG.RowSel;
			if(copyFromPos>0 && pos>1 && pos < c1FG.Rows.Count)
			{
				if(m_ProgType == PROGRAMMERTYPE.KS108)
				{
					ReadEditorGridKS108();
					InsertSegment(pos - 2, copyFromPos);
					MakeEditorGridKS108();
					FillEditorGridKS108();
					MakeProgLineDiagramKS108();
				}
				else
				{
					ReadEditorGrid(-1, -1);
					FillEditorGrid();
					FillAddParameterGrid();
					MakeProgLineDiagram();
				}
			}
		}

		private void c1FG_Validating(object sender, CancelEventArgs e)
		{
		}

		private void c1Chart1_ShowTooltip(object sender, ShowTooltipEventArgs e)
		{
			e.TooltipText = GetTooltipString(true, e.GroupIndex, e.SeriesIndex, e.PointIndex, e.TooltipText);
		}

		private void c1Chart2_ShowTooltip(object sender, ShowTooltipEventArgs e)
		{
			e.TooltipText = GetTooltipString(false, e.GroupIndex, e.SeriesIndex, e.PointIndex, e.TooltipText);
		}

		/// <summary>
		/// Builds the tooltip text as series label, time and value. Negative indices return the
		/// chart's own text unchanged, and so does an exception, after its message has been shown.
		/// X values are OLE Automation dates counted in days, so a visible span above 1.0 adds the
		/// day of month. Example: a 12-hour span has spanX 0.5 and shows only HH:mm:ss.
		/// </summary>
		private string GetTooltipString(bool bAnalogTracks, int grpNo, int nSeries, int nPoint, string szTooltip)
		{
			try
			{
				string szSeriesLabel = szTooltip;

				if(grpNo<0 || nSeries<0 || nPoint<0)
					return szTooltip;

				if(bAnalogTracks)
				{
					double xVal = Convert.ToDouble(c1Chart1.ChartGroups[grpNo].ChartData[nSeries].X[nPoint]);
					double yVal = Convert.ToDouble(c1Chart1.ChartGroups[grpNo].ChartData[nSeries].Y[nPoint]);

                    // Analog Y values are passed through CalcSpurValue with the series index
                    // before display.
                    yVal = CalcSpurValue(nSeries, yVal);

					szSeriesLabel = c1Chart1.ChartGroups[grpNo].ChartData[nSeries].Label;

					double spanX = c1Chart1.ChartArea.AxisX.Max - c1Chart1.ChartArea.AxisX.Min;

					if(spanX>1.0)
						szSeriesLabel += "\n" + DateTime.FromOADate(xVal).ToString("d HH:mm:ss");
					else
						szSeriesLabel += "\n" + DateTime.FromOADate(xVal).ToString("HH:mm:ss");

					szSeriesLabel += "\n" + yVal.ToString("0.00");

				}
				else
				{
					double xVal = Convert.ToDouble(c1Chart2.ChartGroups[grpNo].ChartData[nSeries].X[nPoint]);
					double yVal = Convert.ToDouble(c1Chart2.ChartGroups[grpNo].ChartData[nSeries].Y[nPoint]);

					// A digital point counts as 1 when its Y lies above its series index, else 0.
					// Example: series 2 at Y 2.5 gives 1.
					if(yVal>nSeries)
						yVal = 1;
					else
						yVal = 0;

					szSeriesLabel = c1Chart2.ChartGroups[grpNo].ChartData[nSeries].Label;

					// The span is taken from c1Chart1 even for c1Chart2 points; c1Chart2_Transform
					// gives c1Chart1 the same X range as c1Chart2.
					double spanX = c1Chart1.ChartArea.AxisX.Max - c1Chart1.ChartArea.AxisX.Min;

					if(spanX>1.0)
						szSeriesLabel += "\n" + DateTime.FromOADate(xVal).ToString("d HH:mm:ss");
					else
						szSeriesLabel += "\n" + DateTime.FromOADate(xVal).ToString("HH:mm:ss");

					// Convert.ToBoolean turns any non-zero double into True, giving for example "
					// 1 ( True )".
					szSeriesLabel += "\n" + "     " + yVal.ToString("0") + " ( " + Convert.ToBoolean(yVal).ToString() + " )";
				}
				return szSeriesLabel;

			}
			catch(System.Exception ex)
			{
				ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return szTooltip;
		}

		/// <summary>
		/// The percent item and the four track items act as one group: each click unchecks the
		/// other four and calls SetToNewAxisYLabels with 0 for percent or 1 to 4 for the track.
		/// </summary>
		private void PercentAxisMI_Click(object sender, EventArgs e)
		{
			Track1AxisMI.Checked = false;
			Track2AxisMI.Checked = false;
			Track3AxisMI.Checked = false;
			Track4AxisMI.Checked = false;

			SetToNewAxisYLabels(0);
		}

		private void Track1AxisMI_Click(object sender, EventArgs e)
		{
			PercentAxisMI.Checked = false;
			Track2AxisMI.Checked = false;
			Track3AxisMI.Checked = false;
			Track4AxisMI.Checked = false;

			SetToNewAxisYLabels(1);
		}

		private void Track2AxisMI_Click(object sender, EventArgs e)
		{
			PercentAxisMI.Checked = false;
			Track1AxisMI.Checked = false;
			Track3AxisMI.Checked = false;
			Track4AxisMI.Checked = false;

			SetToNewAxisYLabels(2);
		}

		private void Track3AxisMI_Click(object sender, EventArgs e)
		{
			PercentAxisMI.Checked = false;
			Track1AxisMI.Checked = false;
			Track2AxisMI.Checked = false;
			Track4AxisMI.Checked = false;

			SetToNewAxisYLabels(3);
		}

		private void Track4AxisMI_Click(object sender, EventArgs e)
		{
			PercentAxisMI.Checked = false;
			Track1AxisMI.Checked = false;
			Track2AxisMI.Checked = false;
			Track3AxisMI.Checked = false;

			SetToNewAxisYLabels(4);
		}

		private void c1Chart1_Resize(object sender, System.EventArgs e)
		{
			// Only KS108 programs change MajorSpace on resize.
			if(m_ProgType == PROGRAMMERTYPE.KS108)
				MajorSpace = Double.MaxValue;
		}

		private void c1Chart2_Resize(object sender, System.EventArgs e)
		{
			if(m_ProgType == PROGRAMMERTYPE.KS108)
				MajorSpace = Double.MaxValue;
        }

		/// <summary>
		/// Keeps German and English mutually exclusive. Setting the other item's Checked raises its
		/// handler, which returns at once because m_bLanguageChange is set, so LanguageChanged runs
		/// once per user action.
		/// </summary>
		private void GermanMI_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLanguageChange)
				return;

			m_bLanguageChange = true;
			if(GermanMI.Checked)
				EnglishMI.Checked = false;
			else
				EnglishMI.Checked = true;

			LanguageChanged();
			m_bLanguageChange = false;
		}

		private void EnglishMI_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLanguageChange)
				return;
			m_bLanguageChange = true;
			if(EnglishMI.Checked)
				GermanMI.Checked = false;
			else
				GermanMI.Checked = true;

			LanguageChanged();
			m_bLanguageChange = false;
		}

		/// <summary>
		/// Saves the chosen locale to the configuration, with "de" when neither item is checked and
		/// Locale2 as the other language. Only when it differs from the current culture are
		/// resources reloaded, texts replaced and grids rebuilt. If the config cannot be opened,
		/// nothing is saved or rebuilt, although the menu checks have already changed.
		/// </summary>
		private void LanguageChanged()
		{
            TordeVel.ProgramConfig cc = new ProgramConfig();
            if (cc.Open(MSIFILES.CONFIG(SoftwareType)))
			{
				m_ConfigData.CnfConfig.DefaultLocale = GermanMI.Checked ? "de" : EnglishMI.Checked ? "en" : "de";
				m_ConfigData.CnfConfig.Locale2 = m_ConfigData.CnfConfig.DefaultLocale == "de" ? "en" : "de";
				cc.ChangeConfiguration(m_ConfigData.CnfConfig);
				cc.Update();

				if(m_ConfigData.CnfConfig.DefaultLocale != m_CultureString)
				{
					m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;

					m_Res = new PELRAVELResources(m_CultureString);
					// exchange strings in toolstrip menu
					m_Res.ChangeTextInForm((Form)this);
					ChangeTextInContextMenus(m_Res);

					toolStripLabel1.Text = m_Res.GetString("toolStripLabel1");
					toolStripLabel2.Text = m_Res.GetString("LBL_NO");
					toolStripLabel3.Text = m_Res.GetString("LBL_REZEPT");

					bInitDone = false;

					if(m_ProgType == PROGRAMMERTYPE.KS108)
					{
						// Grid styles are removed and m_bStylesDone reset before the KS108 grid is
						// rebuilt.
						c1FG.Styles.Clear();
						m_bStylesDone = false;

						ReadEditorGridKS108();
						MakeEditorGridKS108();
						FillEditorGridKS108();
						MakeProgLineDiagramKS108();
					}
					else if(m_ProgType == PROGRAMMERTYPE.ETH350x)
					{
						if(m_DeviceType == DEVICETYPE.E3504 || m_DeviceType == DEVICETYPE.E3508)
						{
							// Each path reads the grid into data before the Make and Fill calls
							// rebuild it, so the current values are redrawn with the new texts.
							ReadEditorGrid3504(0, m_AnzSegmente);             
							MakeEditorGrid3504();
							FillEditorGrid3504();
							ReadAddParaGrid();
							MakeAddParaGrid();
							FillAddParameterGrid();
							MakeProgLineDiagram3504();
						}
						else
						{
							ReadEditorGrid2404(0, m_AnzSegmente);             
							MakeEditorGrid2404();
							FillEditorGrid2404();
							ReadAddParaGrid();
							MakeAddParaGrid();
							FillAddParameterGrid();
							MakeProgLineDiagram2404();
						}
					}
					else
					{
						ReadEditorGrid(-1, -1);
						MakeEditorGrid();
						FillEditorGrid();
						ReadAddParaGrid();
						MakeAddParaGrid();
						FillAddParameterGrid();
						MakeProgLineDiagram();
					}
					bInitDone = true;
				}
			}
		}

		#endregion

		/// <summary>
		/// Rebuilds m_Programmer from the ProgrammgeberKS108 rows, whose device type is set to
		/// KS108 and which carry directory and track counts, then from the Programmgeber rows,
		/// which take device type and address from the row. A Devices table in a separate .cdb
		/// database then supplies DeviceName. Exceptions are only reported, so the list can be left
		/// partly filled.
		/// </summary>
		private void GetProgrammerGroups(TordeVel.DatabaseAccess db)
		{
			PROGRAMMER ProgData;
			string szQuery = "SELECT * FROM ProgrammgeberKS108";
            System.Data.DataTable dataTable = null;
			try
			{
				// The list is cleared first, so repeated calls do not pile up entries.
				if(m_Programmer==null)
					m_Programmer = new ArrayList();
				m_Programmer.Clear();

				if(db.GetDataTable(ref dataTable, szQuery, "ProgrammgeberKS108"))
				{
					for(int j = 0; j < dataTable.Rows.Count; j++)
					{
						ProgData = new PROGRAMMER();

                        DataRow dataRow = dataTable.Rows[j];
						// The Name lookup is given "Programmer" plus the row index as its first
						// argument; row 3, for example, passes "Programmer3".
						string sz = DBUTILS.GetDbValue("Programmer" + j.ToString(), "Name", dataRow);

						ProgData.Name = sz;

						ProgData.IfcNo = DBUTILS.GetDbValue(ProgData.IfcNo, "IfcNo", dataRow);
                        ProgData.ProgID = DBUTILS.GetDbValue(ProgData.ProgID, "Prog_ID", dataRow);
						ProgData.Path = DBUTILS.GetDbValue(ProgData.Path, "Directory", dataRow);
						ProgData.File = DBUTILS.GetDbValue(ProgData.File, "DBFile", dataRow);
						ProgData.RecDir = DBUTILS.GetDbValue(ProgData.RecDir, "KS108Directory", dataRow);
						ProgData.DeviceType = DEVICETYPE.KS108;

						ProgData.ATracks = DBUTILS.GetDbValue(ProgData.ATracks, "ATracks", dataRow);
						ProgData.DTracks = DBUTILS.GetDbValue(ProgData.DTracks, "DTracks", dataRow);

						m_Programmer.Add(ProgData);
					}
				}

				szQuery = "SELECT * FROM Programmgeber";
                if (db != null && db.GetDataTable(ref dataTable, szQuery, "Programmgeber"))
				{
					for(int j = 0; j < dataTable.Rows.Count; j++)
					{
						ProgData = new PROGRAMMER();

                        DataRow dataRow = dataTable.Rows[j];
						string sz = DBUTILS.GetDbValue("Programmer" + j.ToString(), "Name", dataRow);
						ProgData.Name = sz;
						ProgData.IfcNo = DBUTILS.GetDbValue(ProgData.IfcNo, "IfcNo", dataRow);
                        ProgData.ProgID = DBUTILS.GetDbValue(ProgData.ProgID, "Prog_ID", dataRow);
						ProgData.Path = DBUTILS.GetDbValue(ProgData.Path, "Directory", dataRow);
						ProgData.File = DBUTILS.GetDbValue(ProgData.File, "DBFile", dataRow);
						ProgData.DeviceType = DBUTILS.GetDbValue(ProgData.DeviceType, "DeviceType", dataRow);
						ProgData.DeviceAddress = DBUTILS.GetDbValue(ProgData.DeviceAddress, "DevAddr", dataRow);

						m_Programmer.Add(ProgData);
					}
				}

				// Geräte suchen
				DatabaseAccess dbDevices=null;
				// The device database path is built from the configured base and data directories.
				string szdDir = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
				string szdFile = m_ConfigData.CnfData.szName;

                dbDevices = new DatabaseAccess(new DBFILE { BaseDir = m_ConfigData.CnfData.szBaseDir,
                    SubDir = m_ConfigData.CnfData.szDataDir,
                    Path = szdDir,
                    FileName = szdFile,
                    ExecutingAssembly = Application.ExecutablePath }, 
                    false, 1, (short)1, m_CultureString, ".cdb");

				szQuery = "SELECT * FROM Devices";

                if (dbDevices != null && dbDevices.GetDataTable(ref dataTable, szQuery, "Devices"))
				{
                    System.Data.DataRow dataRow;
					Int16 GBIfcNo = 0;
					Int16 GBDevAddress = 0;
					Int16 GBDevCode = 0;
					string sz ="";

					for(int j = 0; j < dataTable.Rows.Count; j++)
					{
						dataRow = dataTable.Rows[j];
						GBIfcNo = DBUTILS.GetDbValue(GBIfcNo,"Interfacenummer", dataRow);
						GBDevAddress = DBUTILS.GetDbValue(GBDevAddress,"Adresse", dataRow);
						GBDevCode = DBUTILS.GetDbValue(GBDevCode, "GeraeteCodierung", dataRow);
						sz = DBUTILS.GetDbValue(sz,"GeraeteBeschreibung", dataRow);

						for(int i = 0; i < m_Programmer.Count; i++)
						{
							PROGRAMMER pr = (PROGRAMMER)m_Programmer[i];

							// A KS108 device code matches programmers by interface number only;
							// any other code matches by interface number or by device address.
							// When several Devices rows match, the last one processed sets the
							// name.
							if(GBDevCode == DEVICETYPE.KS108)
							{
								if(pr.IfcNo== GBIfcNo)
								{
									pr.DeviceName =  sz;
									// The modified entry is written back into the list at the same
									// index.
									m_Programmer[i] = pr;
								}
							}
							else if(GBIfcNo == pr.IfcNo || GBDevAddress == pr.DeviceAddress)
							{
								pr.DeviceName = sz;
								m_Programmer[i] = pr;
							}
						}
					}
				}
                if (dbDevices != null)
                    dbDevices.CloseDB();
			}
			catch (System.Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}


		/// <summary>
		/// Opens the KS108 file manager modally with the programmer list, the program ID, the
		/// server, resources and configuration; the toolbar button below opens the same dialog.
		/// </summary>
		private void kS108DateimanagerToolStripMenuItem_Click(object sender, EventArgs e)
		{
     			FilemanagerKS108Frm frm = new FilemanagerKS108Frm(this.m_Programmer, this.m_ProgID, this.m_Server, m_Res, m_ConfigData,this);
			frm.ShowDialog();
		}

        private void FilemanagertoolStripButton_Click(object sender, EventArgs e)
        {
            FilemanagerKS108Frm frm = new FilemanagerKS108Frm(this.m_Programmer, this.m_ProgID, this.m_Server, m_Res, m_ConfigData,this);
            frm.ShowDialog();
        }
		private void viewerToolStripButton_Click(object sender, EventArgs e)
		{
		}

		#region 3504

		private void c1FG_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// After an edit in the program parameter grid, cell (4,2) is checked with
		/// CheckCyclesVal3504 on every device type and cell (5,2) marks the ramp units as changed.
		/// The grid is then read, rebuilt and refilled; any exception is silently ignored.
		/// </summary>
		private void c1FG2_AfterEdit(object sender, RowColEventArgs e)
		{
			try
			{
				if(e.Row==4 && e.Col==2)
				{
					if(!CheckCyclesVal3504(c1FG2[e.Row, e.Col]))
					{
						e.Cancel = true;
					}
				}
				if(e.Row==5 && e.Col==2)
				{
					bRampUnitsChanged = true;
				}

				if(m_DeviceType == DEVICETYPE.E3504 || m_DeviceType == DEVICETYPE.E3508)
				{
					Read350xProgramParaGrid();
					MakeProgramParameterGrid3504();
					Fill350xProgramDataGrid();
				}
				else
				{
					Read240xProgramParaGrid();
					MakeProgramParameterGrid2404();
					Fill240xProgramDataGrid();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A cell is read-only when its UserData is a boxed short equal to DONT_EDIT. The
		/// exact-type test means an int with the same value does not block editing.
		/// </summary>
		private void c1FG2_BeforeEdit(object sender, RowColEventArgs e)
		{
			CellRange rg = c1FG2.GetCellRange(e.Row, e.Col, e.Row, e.Col);
			if(rg.UserData != null && rg.UserData.GetType()==typeof(short)
				&& ((short)rg.UserData)==DONT_EDIT)
			{
				// read only
				e.Cancel = true;
			}
		}

		#endregion


		/// <summary>
		/// Shows or hides the KS108-only controls. Disabling also detaches contextMenuStrip2 from
		/// c1FG, so right-clicking the grid opens no segment menu.
		/// </summary>
		private void EnableDisableKS108Functions(bool bEnable)
		{
			toolStripButtonDev.Visible = bEnable;
			toolStripButtonSim.Visible = bEnable;
			toolStripButtonNewRezept.Visible = bEnable;

			toolStripLabel2.Visible = bEnable;

			PNrComboBox.Visible = bEnable;

			kS108DateimanagerToolStripMenuItem.Visible = bEnable;
			devCommMI.Visible = bEnable;
			simCommMI.Visible = bEnable;
			propsMI.Visible = bEnable;

			FilemanagertoolStripButton.Visible = bEnable;

			if(!bEnable)
			{
				c1FG.ContextMenuStrip = null;
			}
			else
			{
				c1FG.ContextMenuStrip = contextMenuStrip2;
			}

			contextMenuStrip2.Enabled = bEnable;
			contextMenuStrip2.Visible = bEnable;

			ImportTxtReceipeMI.Visible = bEnable;
			ExportTxtReceipeMI.Visible = bEnable;
		}
	}

}
