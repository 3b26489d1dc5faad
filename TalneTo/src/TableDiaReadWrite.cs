/*
 * Shows OPC DA items in a grid, with one row per item keyed by its name, and fills in value, type,
 * quality, timestamp and result as data arrives. In subscription mode (ReadMode 0), DataChanged
 * events update the rows, and timer2 writes cycling counter values to the subscription every 50
 * ms. In server mode (ReadMode 1 or 2), timer1 calls DoRead to poll the server, and the context
 * menu writes the "Write Value" column. Both paths end in CheckValuesForDisplaying, which finds
 * rows by the item name stored in each row's UserData.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Opc.Da;
using TordeVel;

namespace TalneTo
{
	public class TableDiaReadWrite : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set only by the subscription overload of SetDiagramItems; whether it is null selects the
		/// subscription or server branch in DoRead, OnDataChange and WriteMI_Click.
		/// </summary>
		private Opc.Da.Subscription m_subscription;			// mode: SUBSCRIPTION
		private C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		private Timer timer1;
		private Opc.Da.Server m_server;						// mode: READING
		private MenuItem WriteMI;
		private ContextMenu popupMenu;
		/// <summary>
		/// Subscription items in the order of m_subscription.Items; InitDiagram() builds the grid
		/// rows from this list.
		/// </summary>
		private ArrayList drawItems = new ArrayList();

		/// <summary>
		/// 0 means subscription, 1 synchronous read, 2 otherwise; only the value 0 changes
		/// behaviour here, in GetRefreshInterval.
		/// </summary>
		private int ReadMode;
		private TordeVel.PELRAVELResources res;
		/// <summary>
		/// One counter per written slot j, kept between timer2 ticks; j counts rows that have a
		/// write value, not grid rows.
		/// </summary>
		private float [] newValue = new float [100];
		private Timer timer2;
		private string m_CultureString = "de";

		#region Constructor / Destructor
		/// <summary>
		/// Loads resources for the culture and relabels the form; a failure shows a message box,
		/// but the form is still built and the cursor is reset.
		/// </summary>
		public TableDiaReadWrite(string szCultureString)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			try
			{
				this.Cursor = Cursors.WaitCursor;
				m_CultureString = szCultureString;
				res = new PELRAVELResources(szCultureString);
				res.ChangeTextInForm(this);
			}
			catch (Exception exc) 
			{
				System.Windows.Forms.MessageBox.Show(exc.Message, "Exception", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			this.Cursor = Cursors.Default;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

				// Cancels the subscription on its server so no further DataChanged callbacks reach
				// the disposed form.
				if (m_subscription != null && m_subscription.Server != null)
				{
					m_subscription.Server.CancelSubscription(m_subscription);
					m_subscription = null;
				}
			}
			base.Dispose( disposing );
		}
		#endregion Constructor / Destructor

		/// <summary>
		/// Returns one ITEMPARAM per data row, skipping header row 0; for example, a grid with 4
		/// rows gives 3 entries, named from UserData with empty paths.
		/// </summary>
		public TABLEDIA GetDiagramInfos()
		{
			TABLEDIA diagram = new TABLEDIA();

			diagram.ItemParam = new ITEMPARAM[C1FG.Rows.Count-1];

			for(int i = 1; i < C1FG.Rows.Count; i++)
			{
				diagram.ItemParam[i-1].ItemName = (string)C1FG.Rows[i].UserData;
				diagram.ItemParam[i-1].ItemPath = "";
			}
			return diagram;
		}

		public int GetReadMode()
		{
			return ReadMode;
		}

		/// <summary>
		/// Reports the subscription's update rate in subscription mode; otherwise it reports
		/// timer1's interval, which is 1000 ms unless the server overload set it.
		/// </summary>
		public int GetRefreshInterval()
		{
			if (ReadMode == 0 && m_subscription != null)
				return m_subscription.State.UpdateRate;
			else
				return timer1.Interval;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.popupMenu = new System.Windows.Forms.ContextMenu();
			this.WriteMI = new System.Windows.Forms.MenuItem();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
			this.SuspendLayout();
			// 
			// C1FG
			// 
			this.C1FG.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.C1FG.ColumnInfo = "8,1,0,0,0,85,Columns:0{Width:142;Caption:\"Item ID\";}\t1{Width:105;Caption:\"Item P" +
				"ath\";AllowEditing:False;}\t2{Width:98;Caption:\"Value\";AllowEditing:False;}\t3{Caption" +
				":\"Write Value\";}\t4{Caption:\"Datatype\";AllowEditing:False;}\t5{Caption:\"Quality\";" +
				"AllowEditing:False;}\t6{Width:142;Caption:\"Timestamp\";AllowEditing:False;}\t7{Caption" +
				":\"Result\";AllowEditing:False;}\t";
			this.C1FG.ContextMenu = this.popupMenu;
			this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
			this.C1FG.ExtendLastCol = true;
			this.C1FG.Location = new System.Drawing.Point(0, 0);
			this.C1FG.Name = "C1FG";
			this.C1FG.Size = new System.Drawing.Size(864, 437);
			this.C1FG.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Microsoft Sans Serif, 8.25pt;}\tFixed{BackColor:Control;ForeColor:Co" +
				"ntrolText;Border:Flat,1,ControlDark,Both;}\tHighlight{BackColor:Highlight;ForeCol" +
				"or:HighlightText;}\tSearch{BackColor:Highlight;ForeColor:HighlightText;}\tFrozen{B" +
				"ackColor:Beige;}\tEmptyArea{BackColor:AppWorkspace;Border:Flat,1,ControlDarkDark," +
				"Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}\tSubtotal0{BackColor:Control" +
				"DarkDark;ForeColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeColor:White;" +
				"}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackColor:Con" +
				"trolDarkDark;ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;ForeColor:Whi" +
				"te;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:White;}\t");
			this.C1FG.TabIndex = 0;
			// 
			// popupMenu
			// 
			this.popupMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.WriteMI});
			// 
			// WriteMI
			// 
			this.WriteMI.Index = 0;
			this.WriteMI.Text = "WriteValues";
			this.WriteMI.Click += new System.EventHandler(this.WriteMI_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// timer2
			// 
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// TableDiaReadWrite
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(864, 437);
			this.Controls.Add(this.C1FG);
			this.Name = "TableDiaReadWrite";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TableDia ReadWrite";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TableDiaReadWrite_Closing);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A null subscription returns true with nothing changed; otherwise rows are built before
		/// DataChanged is hooked and timer2 starts writing.
		/// </summary>
		public bool SetDiagramItems(Opc.Da.Subscription subscription)
		{
			if (subscription == null) return true;

			m_subscription = subscription;
			ReadMode = 0;
			foreach (Opc.Da.Item item in m_subscription.Items)
			{
				drawItems.Add(item);
			}
			InitDiagram();
			subscription.DataChanged += new DataChangedEventHandler(OnDataChange);
			timer2.Interval = 50;
			timer2.Enabled = true;
			return true;
		}

		/// <summary>
		/// Only selectedItems[0] is used; one read runs at once, so the grid is filled before
		/// timer1's first tick.
		/// </summary>
		public bool SetDiagramItems(Opc.Da.Server server, ArrayList [] selectedItems, bool bSyncRead, int refreshIntv)
		{
			if (server == null) return false;
			m_server = server;
			m_subscription = null;
			if (bSyncRead == true)
				ReadMode = 1;
			else
				ReadMode = 2;
			InitDiagram(selectedItems, true);
			DoRead();
			timer1.Interval = refreshIntv;
			timer1.Enabled = true;
			return true;
		}

		private void InitDiagram(ArrayList [] selectedItems, bool bNoCallBack)
		{
			// Requires a subscription unless bNoCallBack is true, which the server overload always
			// passes.
			if (bNoCallBack == false && m_subscription == null) return;
			if (selectedItems == null || selectedItems.Length < 1) return;

			try
			{
				// text to the grid
				short row = 0;
				// One header row plus one row per item, so 3 items give 4 rows.
				C1FG.Rows.Count = selectedItems[0].Count + 1;
				C1FG.Cols.Fixed = 1;
				C1FG.Rows.Fixed = 1;

				C1FG.Col = 0;
				foreach (Opc.ItemIdentifier element in selectedItems[0])
				{
					C1FG[row + 1, 0] = element.ItemName;
					// UserData holds the item name that results are matched against and that
					// GetDiagramInfos reports.
					C1FG.Rows[row + 1].UserData = element.ItemName;
					row++;
				}
				C1FG.AutoSizeCols();
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
		}

		private void InitDiagram()
		{
			if (m_subscription == null) return;

			try
			{
				// text to the grid
				short row = 0;
				C1FG.Rows.Count = drawItems.Count + 1;
				C1FG.Cols.Fixed = 1;
				C1FG.Rows.Fixed = 1;

				C1FG.Col = 0;
				foreach (Opc.Da.Item element in drawItems)
				{
					C1FG[row + 1, 0] = element.ItemName;
					C1FG.Rows[row + 1].UserData = element.ItemName;
					row++;
				}
				C1FG.AutoSizeCols();
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
		}

		/// <summary>
		/// DataChanged can arrive on another thread, so the call is posted back to the UI thread
		/// before the grid is touched.
		/// </summary>
		private void OnDataChange(object subscriptionHandle, object requestHandle, Opc.Da.ItemValueResult[] values)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Opc.Da.DataChangedEventHandler(OnDataChange), new object [] {subscriptionHandle, requestHandle, values});
				return;
			}

			try
			{
				if (m_subscription == null)  return;
				if (values == null || values.Length == 0) return;
	
				foreach (Opc.Da.ItemValueResult element in values)
				{
					if (element.ClientHandle == null)  continue;

					CheckValuesForDisplaying(element);
				}
				C1FG.AutoSizeCols();
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
		}

		private void DoRead()
		{
			try
			{
				Opc.Da.ItemValueResult [] results = null;
				if (m_subscription != null)
				{
					results = m_subscription.Read(m_subscription.Items);
				}
				else 
				{
					// Builds read requests from column 0 of each data row, using the name as the
					// client handle.
					Opc.Da.Item [] items = new Opc.Da.Item [C1FG.Rows.Count - 1];
					for (int i = 0; i < C1FG.Rows.Count-1; i++)
					{
						items[i] = new Opc.Da.Item();
						items[i].ItemName = (string)C1FG[i + 1,0];
						items[i].ItemPath = "";
						items[i].ClientHandle = items[i].ItemName;
					}
					results = m_server.Read(items);
				}
				foreach (Opc.Da.ItemValueResult result in results)
				{
					if (result.ClientHandle == null)  continue;

					CheckValuesForDisplaying(result);
				}
				C1FG.AutoSizeCols();
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
		}

		/// <summary>
		/// Scans every data row and compares the result's ItemName with the row's UserData; rows
		/// with the same name all get the value. Columns 2, 4, 5, 6 and 7 are filled, and the write
		/// column 3 is left alone.
		/// </summary>
		private void CheckValuesForDisplaying(Opc.Da.ItemValueResult value)
		{
			for (int i = 1; i < C1FG.Rows.Count; i++)
			{
				string name = (string)C1FG.Rows[i].UserData;
				if (value.ItemName == name)
				{
					C1FG[i, 2] = Opc.Convert.ToString(value.Value);

					C1FG[i, 4] = value.Value != null?Opc.Convert.ToString(value.Value.GetType()):"";
					string quality = "";
					// Builds the quality text from the quality bits, then the limit bits if they
					// are nonzero, then the vendor bits in hex, so vendor bits 0x1A add ", 1A".
					if (value.QualitySpecified)
					{
						quality += value.Quality.QualityBits.ToString();
						if (value.Quality.LimitBits != 0)
						{
							quality += ", ";
							quality += value.Quality.LimitBits.ToString();
						}
						if (value.Quality.VendorBits != 0)
						{
							quality += String.Format(", {0:X}", value.Quality.VendorBits);
						}
					}
					C1FG[i, 5] = quality;
					C1FG[i, 6] = value.TimestampSpecified?Opc.Convert.ToString(value.Timestamp):"";
					C1FG[i, 7] = GetErrorText(value.ResultID);
				}
			}

		}

		private string GetErrorText(Opc.ResultID resultID)
		{
			// S_OK returns its own name; other codes are looked up on the server in the
			// subscription's locale, or in the current culture when there is no subscription.
			if (resultID == Opc.ResultID.S_OK)
			{
				return resultID.ToString();
			}

			string text = null;

			try
			{
				Opc.Da.Subscription subscription = m_subscription;
				string locale = (subscription != null) ? subscription.Locale : System.Globalization.CultureInfo.CurrentCulture.Name;
				text = m_server.GetErrorText(locale, resultID);
			}
			catch
			{
				text = null;
			}

			if (text == null)
			{
				return "";
			}

			return text;
		}

		private void TableDiaReadWrite_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Dispose();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Stopping the timer during the read makes the interval count from the end of each
			// read.
			timer1.Enabled = false;
			DoRead();
			timer1.Enabled = true;
		}

		private void WriteMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Writes happen only in server mode; in subscription mode a click only resizes the
				// columns.
				if (m_subscription == null)
				{
					Opc.Da.ItemValue [] itemValues = new Opc.Da.ItemValue [C1FG.Rows.Count-1];

					int j = 0;
					for (int i=0; i<C1FG.Rows.Count-1; i++)
					{
						// Rows with an empty write column are skipped; j counts the filled rows,
						// and the array is trimmed to j before writing.
						if ((object)C1FG[i+1,3] != null)
						{
							itemValues[j] = new Opc.Da.ItemValue();
							itemValues[j].ItemName = (string)C1FG[i+1,0];
							itemValues[j].ItemPath = "";
							itemValues[j].ClientHandle = itemValues[j].ItemName;
							itemValues[j].Value = Opc.Convert.Clone(C1FG[i+1,3]);
							j++;
						}
					}
					Array.Resize(ref itemValues, j);
					m_server.Write(itemValues);
				}
				C1FG.AutoSizeCols();
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
		}

		/// <summary>
		/// On each tick, every row with a write value gets its counter advanced, written to the
		/// subscription and shown in column 3.
		/// </summary>
		private void timer2_Tick(object sender, System.EventArgs e)
		{
			timer2.Enabled = false;
			try
			{
				Opc.Da.ItemValue [] itemValues = new Opc.Da.ItemValue [C1FG.Rows.Count-1];

				int j = 0;
				for (int i=0; i<C1FG.Rows.Count-1; i++)
				{
					if ((object)C1FG[i+1,3] != null)
					{
						itemValues[j] = new Opc.Da.ItemValue();
						itemValues[j].ItemName = (string)C1FG[i+1,0];
						itemValues[j].ItemPath = "";
						itemValues[j].ClientHandle = itemValues[j].ItemName;
						// Counters run 1 to 250 and then wrap: 249 becomes 250, and 250 becomes 0.
						if (newValue[j] < 250)
						{
							newValue[j]++;
						}
						else
						{
							newValue[j] = (float)0.0;
						}
						itemValues[j].Value = Opc.Convert.Clone(newValue[j]);
						C1FG[i+1,3] = newValue[j].ToString();
						// Pairs grid row i+1 with the i-th subscription item, which matches
						// only while the grid rows and the subscription items keep the same
						// order.
						itemValues[j].ServerHandle = m_subscription.Items[i].ServerHandle;
						j++;
					}
				}
				Array.Resize(ref itemValues, j);
				m_subscription.Write(itemValues);
				C1FG.AutoSizeCols();
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
			// Re-enabled even after an exception, so writing goes on every 50 ms.
			timer2.Enabled = true;
		}

	}
}
