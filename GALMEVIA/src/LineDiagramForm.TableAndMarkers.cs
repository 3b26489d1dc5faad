/*
 * Builds the grid table and the cursor readout for a line chart of OPC items. SetLineAttributs
 * styles one chart series from a configured line entry. InitTable lays out the table and
 * AddNewItemsToTable extends it for items appended later, so InitTable must run first. Both fill
 * engineering units and record decimal counts in m_NoDecimals. The ValueLabelChanged handlers read
 * the x position of the first X-axis value label and write back text listing each series' value
 * there, either an exact point or a linear interpolation. GetMaxDiff and OnlySymbolsused give them
 * the match tolerance and say whether interpolation is allowed.
 */
using System;
using System.Drawing;
using Opc.Da;

namespace GALMEVIA
{
	internal partial class LineDiagramForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Copies colour, thickness, pattern and symbol settings of configured line lineNo onto one
		/// series of chart group 0 or 1. Any other group number, or a series index past the group's
		/// series count, changes nothing.
		/// </summary>
		private void SetLineAttributs(int grp, int series, int lineNo)
		{
			// abort if lineNo is out of range
			if(lineNo >= this.m_ConfigData.SingleLines.Length)
				return;

			if(grp == 0)
			{
				if(series < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
				{
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color			= this.m_ConfigData.SingleLines[lineNo].LineColor;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness		= this.m_ConfigData.SingleLines[lineNo].LineThickness;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern		= this.m_ConfigData.SingleLines[lineNo].LinePattern;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color		= this.m_ConfigData.SingleLines[lineNo].SymbolColor;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape		= this.m_ConfigData.SingleLines[lineNo].SymbolShape;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size			= this.m_ConfigData.SingleLines[lineNo].SymbolSize;
					// With outline on, symbols get a 1-pixel black border. With it off, the width
					// is 0 and the outline colour matches the fill, so no border shows.
					if(this.m_ConfigData.SingleLines[lineNo].SymbolOutline)
					{
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth	= 1;
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor	= System.Drawing.Color.Black;
					}
					else
					{
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth	= 0;
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor	= this.m_ConfigData.SingleLines[lineNo].SymbolColor;
					}
				}
			}
			else if(grp == 1)
			{
				if(series < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
				{
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color			= this.m_ConfigData.SingleLines[lineNo].LineColor;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness		= this.m_ConfigData.SingleLines[lineNo].LineThickness;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern		= this.m_ConfigData.SingleLines[lineNo].LinePattern;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color		= this.m_ConfigData.SingleLines[lineNo].SymbolColor;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape		= this.m_ConfigData.SingleLines[lineNo].SymbolShape;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size			= this.m_ConfigData.SingleLines[lineNo].SymbolSize;
					if(this.m_ConfigData.SingleLines[lineNo].SymbolOutline)
					{
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth	= 1;
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor	= System.Drawing.Color.Black;
					}
					else
					{
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth	= 0;
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor	= this.m_ConfigData.SingleLines[lineNo].SymbolColor;
					}
				}
			}
		}
		/// <summary>
		/// Lays out a five-column table with one header row plus one row per subscribed item: name,
		/// measured value, unit, quality and timestamp. Does nothing without a subscription.
		/// </summary>
		private void InitTable()
		{
			if(this.m_Subscription == null)
				return;

			try
			{
				short idx = 0;
				this.C1FG.Cols.Count					= 5;
				// The extra row is the fixed header, so item n sits in row n+1.
				this.C1FG.Rows.Count					= this.m_Subscription.Items.Length + 1;
				this.C1FG.Cols.Fixed					= 0;
				this.C1FG.Rows.Fixed					= 1;
				this.C1FG[0,0]			= this.m_Res.GetString("NAME");
				this.C1FG[0,1]			= this.m_Res.GetString("MEASVAL");
				this.C1FG[0,2]			= this.m_Res.GetString("EU");
				this.C1FG[0,3]			= this.m_Res.GetString("QUALITY");
				this.C1FG[0,4]			= this.m_Res.GetString("DATTIM");
				this.C1FG.Col			= 0;

				foreach(Opc.Da.Item item in this.m_Subscription.Items)
				{
					this.C1FG[idx + 1,0] = item.ItemName;
					// The item name is kept as row UserData as well as cell text, so a row can be
					// matched to its item whatever is shown.
					this.C1FG.Rows[idx + 1].UserData	= item.ItemName;
					idx++;
				}

				// request engineering units and no of decimals
				Opc.Da.ItemPropertyCollection[] itemprops = null;
				bool noDecimalsRequested = false;
				// Servers whose name contains this text are also asked for the decimal-count
				// property, which puts it at index 1 of each result collection.
				if(this.m_Subscription.Server.Name.ToUpper().IndexOf("PELRAVEL.MSIOPCSERVER")!= -1)
				{
					itemprops = this.m_Subscription.Server.GetProperties(this.m_Subscription.Items,new Opc.Da.PropertyID[]{Opc.Da.Property.ENGINEERINGUINTS,Opc.Da.Property.NODECIMALS},true);
					noDecimalsRequested = true;
				}
				else
					itemprops = this.m_Subscription.Server.GetProperties(this.m_Subscription.Items,new Opc.Da.PropertyID[]{Opc.Da.Property.ENGINEERINGUINTS},true);
				if(itemprops.Length > 0)
				{
					TordeVel.Global.CheckProperties(itemprops,this.m_Subscription);
					idx = 0;
					// idx advances for every result, so a failed item leaves its own row empty.
					for(int i = 0; i < itemprops.Length && i < this.m_Subscription.Items.Length; i++)
					{
						// Unit text goes into column 2 only when both the item's collection and
						// its first property succeeded. A failed item leaves its unit cell empty.
						if(itemprops[i].Count > 0 && itemprops[i].ResultID == Opc.ResultID.S_OK)
						{
							if(itemprops[i][0].ResultID == Opc.ResultID.S_OK && itemprops[i][0].Value != null)
								this.C1FG[idx + 1,2]			= itemprops[i][0].Value;
							// A decimal count already stored for an item name is never
							// overwritten, so repeated calls keep the first value. Servers not
							// asked for the property get a default of 3.
							if(!this.m_NoDecimals.Contains(this.m_Subscription.Items[idx].ItemName))
							{
								if(noDecimalsRequested)
								{
									// Index 1 is read only on this branch, where two properties
									// were requested.
									if(itemprops[i][1].ResultID == Opc.ResultID.S_OK && itemprops[i][1].Value != null)
										this.m_NoDecimals[this.m_Subscription.Items[idx].ItemName] = itemprops[i][1].Value;
								}
								else
									this.m_NoDecimals[this.m_Subscription.Items[idx].ItemName] = 3;
							}
						}
						idx++;
					}
				}
				// init all styles
				C1.Win.C1FlexGrid.CellStyle style;
				// Registers named cell styles that differ only in background colour. This method
				// only creates them; it does not assign them to cells.
				style									= this.C1FG.Styles.Add("Standard");
				style.BackColor							= System.Drawing.Color.White;
				style									= this.C1FG.Styles.Add("HiHi");
				style.BackColor							= System.Drawing.Color.Red;
				style									= this.C1FG.Styles.Add("Hi");
				style.BackColor							= System.Drawing.Color.OrangeRed;
				style									= this.C1FG.Styles.Add("Lo");
				style.BackColor							= System.Drawing.Color.LightBlue;							
				style									= this.C1FG.Styles.Add("LoLo");
				style.BackColor							= System.Drawing.Color.Blue;							
				style									= this.C1FG.Styles.Add("ERROR");
				style.BackColor							= System.Drawing.Color.DarkGray;				
	
				this.C1FG.AutoSizeCols();
			}
			catch(Exception exc)
			{
				// Errors anywhere in the layout or the property query are logged with this tag and
				// shown to the user. The table keeps whatever was filled before the failure.
				TordeVel.DebugInfo.AddMessageToLogFile(1,"(NI-LD5) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Extends an already initialised table for items appended to the subscription. It assumes
		/// existing rows still match the first items in the same order.
		/// </summary>
		private void AddNewItemsToTable()
		{
			if(this.m_Subscription == null)
				return;

			try
			{
				// retrieve count of rows of the table
				int rowidx	= this.C1FG.Rows.Count;
				int idx		= 0;

				this.C1FG.Rows.Count = this.m_Subscription.Items.Length + 1;
				this.C1FG.Col			= 0;

				// condition: rows are only added and never deleted
				idx = rowidx - 1;
				for(; idx < this.m_Subscription.Items.Length; idx++)
				{
					Opc.Da.Item item = this.m_Subscription.Items[idx];
					this.C1FG[idx + 1,0] = item.ItemName;
					this.C1FG.Rows[idx + 1].UserData = item.ItemName;
				}

				// request engineering units and no of decimals
				Opc.Da.ItemPropertyCollection[] itemprops = null;
				bool noDecimalsRequested = false;
				if(this.m_Subscription.Server.Name.ToUpper().IndexOf("PELRAVEL.MSIOPCSERVER")!= -1)
				{
					// Properties are requested for every item, but the loop below starts at the
					// first new item and only writes rows from there on.
					itemprops = this.m_Subscription.Server.GetProperties(this.m_Subscription.Items,new Opc.Da.PropertyID[]{Opc.Da.Property.ENGINEERINGUINTS,Opc.Da.Property.NODECIMALS},true);
					noDecimalsRequested = true;
				}
				else
					itemprops = this.m_Subscription.Server.GetProperties(this.m_Subscription.Items,new Opc.Da.PropertyID[]{Opc.Da.Property.ENGINEERINGUINTS},true);
				if(itemprops.Length > 0)
				{
					TordeVel.Global.CheckProperties(itemprops,this.m_Subscription);
					// idx tracks the table row and i the item index, so idx stays equal to i + 1
					// throughout the loop.
					idx = rowidx;
					for(int i = rowidx - 1; i < itemprops.Length && i < this.m_Subscription.Items.Length; i++)
					{
						if(itemprops[i].Count > 0 && itemprops[i].ResultID == Opc.ResultID.S_OK)
						{
							if(itemprops[i][0].ResultID == Opc.ResultID.S_OK && itemprops[i][0].Value != null)
								this.C1FG[idx,2]			= itemprops[i][0].Value;
							// Here the item is taken by i, the same index as the property result.
							if(!this.m_NoDecimals.Contains(this.m_Subscription.Items[i].ItemName))
							{
								if(noDecimalsRequested)
								{
									if(itemprops[i][1].ResultID == Opc.ResultID.S_OK && itemprops[i][1].Value != null)
										this.m_NoDecimals[this.m_Subscription.Items[i].ItemName] = itemprops[i][1].Value;
								}
								else
									this.m_NoDecimals[this.m_Subscription.Items[i].ItemName] = 3;
							}
						}
						idx++;
					}
				}

				this.C1FG.AutoSizeCols();
			}
			catch(Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(1,"(NI-LD5_1) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Rebuilds the text of the first X-axis value label from its x position. X values are
		/// treated as OLE Automation dates. For diagram modes above 1 the XY variant handles it
		/// instead.
		/// </summary>
		private void ValueLabelChangedHandler(object sender, System.EventArgs e)
		{
			try
			{
				C1.Win.C1Chart.Area area = this.LineChart.ChartArea;
				string labelText = null;
				int Idx = 0;

				if(this.m_DiagramMode > 1)
				{
					this.ValueLabelChangedHandlerXY(sender,e);
					return;
				}
				
				// Indexing ValueLabels[0] assumes at least one value label exists. A failure lands
				// in the catch and is shown as an error box.
				if(area.AxisX.ValueLabels[0] != null)
				{
					double xValue = area.AxisX.ValueLabels[0].NumericValue;
					for(int grp = 0; grp < this.LineChart.ChartGroups.Count; grp++)
					{
						for(int series = 0; series < this.LineChart.ChartGroups[grp].ChartData.SeriesList.Count; series++)
						{
							C1.Win.C1Chart.ChartDataSeries currSeries = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series];

							// Both working arrays are sized from X, but only as many entries as Y
							// has are copied. Any remaining slots stay 0.
							int xValueArrayLength = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].X.Length;
							double[] xValueArray = new double[xValueArrayLength];
							double[] yValueArray = new double[xValueArrayLength];

							// Labels are right-padded to m_maxChar so the values of different
							// series line up in columns.
							string label = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Label.PadRight(this.m_maxChar);
							
							if(xValueArrayLength > this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y.Length)
								xValueArrayLength = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y.Length;

							for(int i = 0; i < xValueArrayLength; i++)
							{
								xValueArray[i] = System.Convert.ToDouble(this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].X[i]);
								yValueArray[i] = System.Convert.ToDouble(this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y[i]);
							}

							// The header line with the cursor time is added once, on the first
							// series visited.
							if(labelText == null)
								labelText = "\n" + System.DateTime.FromOADate(xValue).ToString();

							int length = xValueArray.Length;

							// find the 2 numbers between xValue is [NumberA, NumberB]
							double xdiff = this.GetMaxDiff(grp,series);
							bool OnlySymbols = this.OnlySymbolsused(grp, series);
							for(int i = 0; i < length; i++)
							{
								double xValueSeries	= xValueArray[i];
								double yValueSeries	= yValueArray[i];

								// Only the first matching point per series is used, because of the
								// break. Idx counts written readouts: even counts start a new line
								// and odd ones join the previous line, giving two readouts per
								// row.
								if(Math.Abs(xValueSeries - xValue) <= xdiff)
								{
									if((Idx % 2) == 0)
									{
										// A y equal to float.MaxValue is treated as a missing
										// value and shown as "????".
										if(yValueSeries != float.MaxValue)
											labelText += "\n" + label + " = " + yValueSeries.ToString("0.00");
										else
											labelText += "\n" + label + " = " + "????";
									}
									else
									{
										if(yValueSeries != float.MaxValue)
											labelText += "    " + label + " = " + yValueSeries.ToString("0.00");
										else
											labelText += "    " + label + " = " + "????";
									}

									Idx++;					// position the label
									this.dtLineMoved = System.DateTime.Now;
									break;
								}
								else if(!OnlySymbols && (xValueSeries > xValue) && (i > 0))
								{
									double firstNumber	= xValueArray[i-1];
									double firstYValue	= yValueArray[i-1];

									// 1st series start later then others so no value found
									if(firstNumber > xValue)
									{
										labelText += "\n" + label + " = " + "----";
										break;
									}

									if((yValueSeries != float.MaxValue) && (firstYValue != float.MaxValue))
									{
										// Linear interpolation between the neighbours. For
										// example, (10, 2) and (20, 6) with cursor 15 gives
										// (6-2)*(15-10)/(20-10)+2 = 4.
										double newValue = (((yValueSeries - firstYValue) * (xValue - firstNumber)) / (xValueSeries - firstNumber)) + firstYValue;
										if((Idx % 2) == 0)
											labelText += "\n" + label + " = " + newValue.ToString("0.00");
										else
											labelText += "    " + label + " = " + newValue.ToString("0.00");
									}
									else
									{
										if((Idx % 2) == 0)
											labelText += "\n" + label + " = " + "????";
										else
											labelText += "    " + label + " = " + "????";

									}
									Idx++;					// position the label
									this.dtLineMoved = System.DateTime.Now;
									break;
								}
							}
						}
					}
					if(labelText != null)
						area.AxisX.ValueLabels[0].Text = labelText;			// write the result
				}
			}
			catch(Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message,this.m_Res.GetString("ERROR"),System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Readout for XY mode, where x is a plain number. Within each series it collects every
		/// crossing or near hit, not only the first, and prints each as its own x/y line.
		/// </summary>
		private void ValueLabelChangedHandlerXY(object sender, System.EventArgs e)
		{
			try
			{
				C1.Win.C1Chart.Area area = this.LineChart.ChartArea;
				string labelText = null;
				int Idx = 0;

				if(area.AxisX.ValueLabels[0] != null)
				{
					double xValue = area.AxisX.ValueLabels[0].NumericValue;
					for(int grp = 0; grp < this.LineChart.ChartGroups.Count; grp++)
					{
						for(int series = 0; series < this.LineChart.ChartGroups[grp].ChartData.SeriesList.Count; series++)
						{
							C1.Win.C1Chart.ChartDataSeries currSeries = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series];

							int xValueArrayLength = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].X.Length;
							double[] xValueArray = new double[xValueArrayLength];
							double[] yValueArray = new double[xValueArrayLength];

							string label = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Label.PadRight(this.m_maxChar);
							bool OnlySymbols = this.OnlySymbolsused(grp,series);
							
							if(xValueArrayLength > this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y.Length)
								xValueArrayLength = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y.Length;

							for(int i = 0; i < xValueArrayLength; i++)
							{
								xValueArray[i] = System.Convert.ToDouble(this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].X[i]);
								yValueArray[i] = System.Convert.ToDouble(this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y[i]);
							}

							// The header shows the cursor x with three decimals. It is written
							// once for the whole label.
							if(labelText == null)
								labelText = "\n" + "X-Pos. = " + xValue.ToString("0.000");

							int length = xValueArray.Length;
							System.Collections.ArrayList idxNumbers = new System.Collections.ArrayList();

							// find the 2 numbers between xValue is [NumberA, NumberB]
							double xdiff = this.GetMaxDiff(grp,series);
							// The scan starts at 1 so every candidate has a predecessor. Index 0
							// is never listed, even as an exact hit. Points are taken where x is
							// within xdiff, or where the curve crosses the cursor in either
							// direction between i-1 and i, which allows non-monotonic XY curves.
							for(int i = 1; i < length; i++)
							{
								double xValueSeries	= xValueArray[i];
								if(Math.Abs(xValueArray[i] - xValue) <= xdiff)
								{
									idxNumbers.Add(i);
								}
								else if((xValueArray[i] > xValue) && (xValueArray[i-1] < xValue) && !OnlySymbols)
								{
									idxNumbers.Add(i);
								}
								else if((xValueArray[i] < xValue) && (xValueArray[i-1] > xValue) && !OnlySymbols)
								{
									idxNumbers.Add(i);
								}							
							}

							int cnt = 0;
							foreach(int indexNo in idxNumbers)
							{
								double xValueSeries	= xValueArray[indexNo];
								double yValueSeries	= yValueArray[indexNo];
								System.DateTime dtTimeStamp = System.DateTime.MinValue;
								// The series label is printed once, before its first readout.
								if(cnt++ == 0)
									labelText += "\n" + label;
								
								// m_Dates is indexed by point index. A timestamp is added only
								// when that entry exists and is a DateTime.
								if((this.m_Dates.Count > indexNo) && (this.m_Dates[indexNo].GetType() == typeof(System.DateTime)))
									dtTimeStamp = (System.DateTime)this.m_Dates[indexNo];
								
								
								if(Math.Abs(xValueSeries - xValue) <= xdiff)
								{
									labelText += "\n" + "x = " + xValueSeries.ToString("0.000");
									labelText += "    " + "y = " + yValueSeries.ToString("0.000");
									if(dtTimeStamp != System.DateTime.MinValue)
									{
										labelText += "   " + dtTimeStamp.ToString("dd.MM.yyyy HH:mm:ss.fff");
									}

									Idx++;					// position the label
									this.dtLineMoved = System.DateTime.Now;
								}
								else if((xValueSeries > xValue) && !OnlySymbols)
								{
									// indexNo is always at least 1 from the scan, so this check
									// always passes.
									if(indexNo > 0)
									{
										double firstNumberX	= xValueArray[indexNo-1];
										double firstNumberY	= yValueArray[indexNo-1];

										double newValueY = (((yValueSeries - firstNumberY) * (xValue - firstNumberX)) / (xValueSeries - firstNumberX)) + firstNumberY;

										labelText += "\n" + "x = " + xValue.ToString("0.000");
										labelText += "    " + "y = " + newValueY.ToString("0.000");
										if(dtTimeStamp != System.DateTime.MinValue)
										{
											labelText += "   " + dtTimeStamp.ToString("dd.MM.yyyy HH:mm:ss.fff");
										}
										Idx++;					// position the label
										this.dtLineMoved = System.DateTime.Now;
									}
								}
								else if((xValueSeries < xValue) && !OnlySymbols)
								{
									if(indexNo > 0)
									{
										double firstNumberX	= xValueArray[indexNo-1];
										double firstNumberY	= yValueArray[indexNo-1];

										// Same line equation written from point i toward i-1 for a
										// leftward crossing. With point (10, 2), previous point
										// (20, 6) and cursor 15: (6-2)*(15-10)/(20-10)+2 = 4.
										double newValueY = (((firstNumberY - yValueSeries) * (xValue - xValueSeries)) / (firstNumberX - xValueSeries)) + yValueSeries;

										labelText += "\n" + "x = " + xValue.ToString("0.000");
										labelText += "    " + "y = " + newValueY.ToString("0.000");
										if(dtTimeStamp != System.DateTime.MinValue)
										{
											labelText += "   " + dtTimeStamp.ToString("dd.MM.yyyy HH:mm:ss.fff");
										}
										Idx++;					// position the label
										this.dtLineMoved = System.DateTime.Now;
									}
								}
							}
						}
					}
					if(labelText != null)
						area.AxisX.ValueLabels[0].Text = labelText;			// write the result
				}
			}
			catch(Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Variant of the XY readout whose header names m_X_Item. It uses the two-per-row layout,
		/// and without a break every matching or right-of-cursor point of a series adds a readout.
		/// It has no missing-value or crossing checks.
		/// </summary>
		private void ValueLabelChangedHandlerXY_Alt(object sender, System.EventArgs e)
		{
			try
			{
				C1.Win.C1Chart.Area area = this.LineChart.ChartArea;
				string labelText = null;
				int Idx = 0;

				if(area.AxisX.ValueLabels[0] != null)
				{
					double xValue = area.AxisX.ValueLabels[0].NumericValue;
					for(int grp = 0; grp < this.LineChart.ChartGroups.Count; grp++)
					{
						for(int series = 0; series < this.LineChart.ChartGroups[grp].ChartData.SeriesList.Count; series++)
						{
							C1.Win.C1Chart.ChartDataSeries currSeries = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series];

							int xValueArrayLength = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].X.Length;
							double[] xValueArray = new double[xValueArrayLength];
							double[] yValueArray = new double[xValueArrayLength];

							string label = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Label.PadRight(this.m_maxChar);
							
							if(xValueArrayLength > this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y.Length)
								xValueArrayLength = this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y.Length;

							for(int i = 0; i < xValueArrayLength; i++)
							{
								xValueArray[i] = System.Convert.ToDouble(this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].X[i]);
								yValueArray[i] = System.Convert.ToDouble(this.LineChart.ChartGroups[grp].ChartData.SeriesList[series].Y[i]);
							}

							// The header uses m_X_Item as the x caption and shows the cursor x
							// with two decimals.
							if(labelText == null)
								labelText = "\n" + this.m_X_Item + " = " + xValue.ToString("0.00");

							int length = xValueArray.Length;


							// find the 2 numbers between xValue is [NumberA, NumberB]
							double xdiff = this.GetMaxDiff(grp,series);
							bool OnlySymbols = this.OnlySymbolsused(grp,series);
							for(int i = 0; i < length; i++)
							{
								double xValueSeries	= xValueArray[i];
								double yValueSeries	= yValueArray[i];

								if(Math.Abs(xValueSeries - xValue) <= xdiff)
								{
									if((Idx % 2) == 0)
									{
										labelText += "\n" + label + " = " + yValueSeries.ToString("0.00");
									}
									else
									{
										labelText += "    " + label + " = " + yValueSeries.ToString("0.00");
									}

									Idx++;					// position the label
									this.dtLineMoved = System.DateTime.Now;
								}
								else if(!OnlySymbols && (xValueSeries > xValue) && (i > 0))
								{
									double firstNumber	= xValueArray[i-1];
									double firstYValue	= yValueArray[i-1];

									double newValue = (((yValueSeries - firstYValue) * (xValue - firstNumber)) / (xValueSeries - firstNumber)) + firstYValue;

									if((Idx % 2) == 0)
										labelText += "\n" + label + " = " + newValue.ToString("0.00");
									else
										labelText += "    " + label + " = " + newValue.ToString("0.00");
									
										Idx++;					// position the label
									this.dtLineMoved = System.DateTime.Now;
								}
							}
						}
					}
					if(labelText != null)
						area.AxisX.ValueLabels[0].Text = labelText;			// write the result
				}
			}
			catch(Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Returns the match tolerance in axis units: X-axis span divided by chart area width in
		/// pixels, times the symbol size when symbols are drawn. For example, a span of 100 over
		/// 500 pixels with symbol size 5 gives 0.2 * 5 = 1.0. Groups other than 0 and 1 get 0.
		/// </summary>
		private double GetMaxDiff(int grp, int series)
		{
			double retVal = 0;
			// The width is that of the chart area in pixels, so valueDiff is axis units per pixel.
			double valueDiff = (this.LineChart.ChartArea.AxisX.Max - this.LineChart.ChartArea.AxisX.Min) / this.LineChart.ChartArea.Size.Width ;
			if(grp == 0)
			{
				if(this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape != C1.Win.C1Chart.SymbolShapeEnum.None)
					retVal = (valueDiff * this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size);
				else
					retVal = valueDiff;
			}
			else if(grp == 1)
			{
				if(this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape != C1.Win.C1Chart.SymbolShapeEnum.None)
					retVal = (valueDiff * this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size);
				else
					retVal = valueDiff;
			}
			return retVal;
		}

		/// <summary>
		/// True when the series draws symbols but no line. The handlers then skip interpolation,
		/// since there is no drawn line between points. Groups other than 0 and 1 give false.
		/// </summary>
		private bool OnlySymbolsused(int grp, int series)
		{
			if(grp == 0)
			{
				if(this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern == C1.Win.C1Chart.LinePatternEnum.None && this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape != C1.Win.C1Chart.SymbolShapeEnum.None)
					return true;
				else
					return false;
			}
			else if(grp == 1)
			{
				if(this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern == C1.Win.C1Chart.LinePatternEnum.None && this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape != C1.Win.C1Chart.SymbolShapeEnum.None)
					return true;
				else
					return false;
			}

			return false;
		}
	}
}
