/* Datei: BarDiagramForm.cs */

using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.C1Chart;
using Opc;
using Opc.Da;
using TordeVel;
using Convert = System.Convert;

namespace GALMEVIA
{
	/// <summary>
	/// The viewer's bar diagram: one bar per item, drawn as the designer's bar diagram
	/// (GardeRen.BardiaForm) draws its bars, with the item's value and quality from a subscription
	/// at UpdateRate. The label of each bar's series is its item ID, which LoadSaveDiagrams saves.
	/// </summary>
	internal class BarDiagramForm : Form
	{
		internal Color StandardColor = Color.Green;
		internal Color ErrorColor = Color.DarkGray;
		internal int UpdateRate = 1000;
		internal C1Chart[] bars = new C1Chart[0];
		private Subscription m_subscription = null;
		private Hashtable m_Units = new Hashtable();		// item name -> engineering units
		private PELRAVELResources m_Res;

		internal BarDiagramForm(PELRAVELResources Res)
		{
			m_Res = Res;
			this.ClientSize = new Size(906, 498);
			this.Text = "BarDiagram";
			this.Resize += new EventHandler(BarDiagramForm_Resize);
			this.FormClosing += new FormClosingEventHandler(BarDiagramForm_FormClosing);
		}

		/// <summary>
		/// Subscribes the selected items at nRefresh ms and shows one bar per item the server
		/// accepted; false if the server gives no subscription.
		/// </summary>
		internal bool SetDiagramItems(Opc.Da.Server server, ArrayList[] selectedItems, int nRefresh)
		{
			try
			{
				Subscription subscription = OPCUTILS.CreateSubscription(server, nRefresh, selectedItems, false, null);
				if (subscription == null)
					return false;
				ItemResult[] results = OPCUTILS.AddItemsToSubscription(subscription, selectedItems);
				// As in the table diagram, each item the server refuses is logged and shown; the
				// others get their bars.
				foreach (ItemResult result in results)
				{
					if (!result.ResultID.Succeeded())
					{
						string ErrorMsg = result.ItemName + " : " + OPCUTILS.GetErrorText(result.ResultID, subscription);
						DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, ErrorMsg);
						MessageBox.Show(ErrorMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				m_subscription = subscription;
				UpdateRate = subscription.State.UpdateRate;
				InitBars();
				// The first values are read at once; the data-change handler takes over after that.
				foreach (ItemValueResult value in subscription.Read(subscription.Items))
					CheckValuesForDisplaying(value);
				subscription.DataChanged += new DataChangedEventHandler(OnDataChange);
				return true;
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-BD1) Exception: " + ex.Message);
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}

		/// <summary>Reopens the bars of a saved bar diagram (LoadSaveDiagrams) at its refresh rate.</summary>
		internal bool SetDiagram(Opc.Da.Server server, BARCHART Chart)
		{
			if (Chart.Bars == null)
				return false;
			ArrayList[] selectedItems = new ArrayList[] { new ArrayList() };
			foreach (BAR bar in Chart.Bars)
			{
				if (!String.IsNullOrEmpty(bar.ItemID))
					selectedItems[0].Add(new ItemIdentifier(bar.ItemID));
			}
			if (Chart.Bars.Length > 0)
			{
				StandardColor = Chart.Bars[0].StandardColor;
			}
			return SetDiagramItems(server, selectedItems, Chart.Refresh);
		}

		/// <summary>
		/// One chart per item: a single bar at X = 0 between -0.75 and 0.75, the Y axis over the
		/// item's EU range, and the LoLo, Lo, Hi and HiHi limits as value labels 0 to 3 in the
		/// designer's colours (a limit that is not active has no marker).
		/// </summary>
		private void InitBars()
		{
			Opc.Da.Item[] items = m_subscription.Items;
			// 0 LOWEU, 1 HIGHEU, 2 units, then the active flag and the limit of LoLo, Lo, Hi, HiHi
			ItemPropertyCollection[] props = m_subscription.Server.GetProperties(items,
				new PropertyID[] { Property.LOWEU, Property.HIGHEU, Property.ENGINEERINGUINTS,
									 Property.LOLOACTIVE, Property.LOLOLIMIT, Property.LOACTIVE, Property.LOLIMIT,
									 Property.HIACTIVE, Property.HILIMIT, Property.HIHIACTIVE, Property.HIHILIMIT }, true);
			Global.CheckProperties(props, m_subscription);
			Color[] limitColors = new Color[] { Color.Blue, Color.LightBlue, Color.Pink, Color.Red };

			bars = new C1Chart[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				C1Chart bar = new C1Chart();
				bar.ChartGroups.Group0.ChartType = Chart2DTypeEnum.Bar;
				bar.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries().Label = items[i].ItemName;
				bar.ChartArea.AxisX.SetMinMax(-0.75, 0.75);
				bar.ChartArea.AxisX.Visible = false;
				bar.ChartArea.AxisY.Text = items[i].ItemName;
				bar.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Mixed;
				bar.Header.Visible = true;
				bar.Footer.Visible = true;
				ItemPropertyCollection p = (i < props.Length) ? props[i] : null;
				if (Succeeded(p, 0) && Succeeded(p, 1))
					bar.ChartArea.AxisY.SetMinMax(Convert.ToDouble(p[0].Value), Convert.ToDouble(p[1].Value));
				if (Succeeded(p, 2))
					m_Units[items[i].ItemName] = p[2].Value;
				for (int k = 0; k < 4; k++)
				{
					ValueLabel vl = bar.ChartArea.AxisY.ValueLabels.AddNewLabel();
					vl.Color = limitColors[k];
					vl.GridLine = false;
					vl.MarkerSize = 5;
					if (Succeeded(p, 3 + 2 * k) && Convert.ToBoolean(p[3 + 2 * k].Value) && Succeeded(p, 4 + 2 * k))
					{
						vl.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
						vl.NumericValue = Convert.ToDouble(p[4 + 2 * k].Value);
					}
				}
				bars[i] = bar;
				this.Controls.Add(bar);
			}
			SizeBars();
		}

		private static bool Succeeded(ItemPropertyCollection p, int index)
		{
			return p != null && index < p.Count && p[index].ResultID.Succeeded() && p[index].Value != null;
		}

		/// <summary>The bars side by side over the whole window.</summary>
		private void SizeBars()
		{
			if (bars.Length == 0)
				return;
			int dx = ClientSize.Width / bars.Length;
			for (int i = 0; i < bars.Length; i++)
			{
				bars[i].Location = new Point(i * dx, 0);
				bars[i].Size = new Size(dx, ClientSize.Height);
			}
		}

		/// <summary>
		/// Server callbacks can come on another thread; they are passed on to the UI thread.
		/// </summary>
		private void OnDataChange(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DataChangedEventHandler(OnDataChange), new object[] { subscriptionHandle, requestHandle, values });
				return;
			}
			try
			{
				if (m_subscription == null || values == null)
					return;
				foreach (ItemValueResult value in values)
					CheckValuesForDisplaying(value);
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-BD2) Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// The bar of the item (found by name, as the table diagram finds its rows) shows the value
		/// with the time in the header and the value and units in the footer. Its colour is the
		/// error colour for a value that is not good, the colour of the limit marker for a value
		/// past a limit (vendor bit 16 marks HiHi, 32 LoLo), else the standard colour.
		/// </summary>
		private void CheckValuesForDisplaying(ItemValueResult value)
		{
			foreach (C1Chart bar in bars)
			{
				ChartDataSeries series = bar.ChartGroups.Group0.ChartData.SeriesList[0];
				if (series.Label != value.ItemName)
					continue;
				series.X.Clear();
				series.Y.Clear();
				bar.Header.Text = value.TimestampSpecified ? value.Timestamp.ToString() : "";
				if (!value.ResultID.Succeeded() || value.Value == null)
				{
					series.FillStyle.Color1 = ErrorColor;
					bar.Footer.Text = OPCUTILS.GetErrorText(value.ResultID, m_subscription);
					continue;
				}
				double dValue = Convert.ToDouble(value.Value);
				series.X.Add(0);
				series.Y.Add(dValue);
				if (value.Quality.QualityBits != qualityBits.good && value.Quality.QualityBits != qualityBits.goodLocalOverride)
					series.FillStyle.Color1 = ErrorColor;
				else if (value.Quality.LimitBits == limitBits.high)
					series.FillStyle.Color1 = bar.ChartArea.AxisY.ValueLabels[(value.Quality.VendorBits & 16) == 16 ? 3 : 2].Color;
				else if (value.Quality.LimitBits == limitBits.low)
					series.FillStyle.Color1 = bar.ChartArea.AxisY.ValueLabels[(value.Quality.VendorBits & 32) == 32 ? 0 : 1].Color;
				else
					series.FillStyle.Color1 = StandardColor;
				NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
				numberFormatInfo.NumberDecimalDigits = 3;
				bar.Footer.Text = dValue.ToString("N", numberFormatInfo) + " " + m_Units[value.ItemName];
			}
		}

		private void BarDiagramForm_Resize(object sender, EventArgs e)
		{
			SizeBars();
		}

		/// <summary>
		/// As the table diagram: when the whole MDI form closes the subscription is left as it is,
		/// otherwise the handler is detached and the subscription cancelled.
		/// </summary>
		private void BarDiagramForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				if (e.CloseReason == CloseReason.MdiFormClosing)
					return;
				if (m_subscription != null && m_subscription.Server != null)
				{
					m_subscription.DataChanged -= new DataChangedEventHandler(OnDataChange);
					m_subscription.Server.CancelSubscription(m_subscription);
					m_subscription = null;
				}
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-BD3) Exception: " + ex.Message);
			}
		}
	}
}
