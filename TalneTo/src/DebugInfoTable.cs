/*
 * Shows debug messages read over OPC Data Access in a grid, newest first. Either a subscription is
 * handed in through SetDiagramItems and its DataChanged events are routed to OnDataChange, or a
 * server is handed in and DoRead polls a single debug item on each timer tick. Each usable read
 * value goes through CheckValuesForDisplaying, which inserts a row below the header holding time,
 * text, quality and timestamp, and trims the grid once it grows past 200 rows. m_subscription is
 * shared by these paths; when it is set, disposing the form removes its items and cancels it on
 * its server.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;

namespace TalneTo
{
	public class DebugInfoTable : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set only by the subscription overload of SetDiagramItems; while non-null, DoRead reads
		/// its items and Dispose cancels it.
		/// </summary>
		private Opc.Da.Subscription m_subscription = null;
		private C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		private System.Windows.Forms.Timer timer1;

		/// <summary>
		/// Read from by DoRead only while m_subscription is null.
		/// </summary>
		private Opc.Da.Server m_server = null;
		private TordeVel.PELRAVELResources res;
		private string m_CultureString = "de";

		public DebugInfoTable(string szCultureString)
		{
			InitializeComponent();
			try
			{
				// The wait cursor covers loading the culture's resource texts; any exception is
				// shown in a message box, and the cursor is reset below in either case.
				Cursor = Cursors.WaitCursor; 
				m_CultureString = szCultureString;
				res = new PELRAVELResources(szCultureString);
				res.ChangeTextInForm(this);
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.OK , MessageBoxIcon.Error);
			}
			Cursor = Cursors.Default ;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Items are removed before the subscription is cancelled, and only when it still has a
			// server.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (m_subscription != null)
				{
					if (m_subscription.Server != null)
					{
						RemoveItemsFromSubscription();
						m_subscription.Server.CancelSubscription(m_subscription);
						m_subscription = null;
					}
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
			this.SuspendLayout();
			// 
			// C1FG
			// 
			this.C1FG.ColumnInfo = "4,0,0,0,0,85,Columns:0{Width:130;Caption:\"Datum Zeit\";AllowEditing:False;DataType" +
				":System.String;TextAlign:LeftCenter;}\t1{Width:141;Caption:\"Debug-Text\";AllowEdi" +
				"ting:False;DataType:System.String;TextAlign:LeftCenter;}\t2{Width:151;Caption:\"Qu" +
				"alität\";AllowEditing:False;DataType:System.String;TextAlign:LeftCenter;}\t3{Capt" +
				"ion:\"Meldung gelesen um:\";}\t";
			this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
			this.C1FG.ExtendLastCol = true;
			this.C1FG.Location = new System.Drawing.Point(0, 0);
			this.C1FG.Name = "C1FG";
			this.C1FG.Rows.Count = 3;
			this.C1FG.Size = new System.Drawing.Size(864, 341);
			this.C1FG.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Microsoft Sans Serif, 8.25pt;}\tFixed{BackColor:Control;ForeColor:" +
				"ControlText;Border:Flat,1,ControlDark,Both;}\tHighlight{BackColor:Highlight;Fore" +
				"Color:HighlightText;}\tSearch{BackColor:Highlight;ForeColor:HighlightText;}\tFroz" +
				"en{BackColor:Beige;}\tNewRow{BackColor:Info;}\tEmptyArea{BackColor:AppWorkspace;B" +
				"order:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}" +
				"\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:Contr" +
				"olDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White" +
				";}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:Co" +
				"ntrolDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:Wh" +
				"ite;}\t");
			this.C1FG.TabIndex = 0;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// DebugInfoTable
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(864, 341);
			this.Controls.Add(this.C1FG);
			this.Name = "DebugInfoTable";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DebugInfoTable";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public bool SetDiagramItems(Opc.Da.Subscription subscription)
		{
			// A null subscription counts as success and leaves the form unchanged.
			if (subscription == null)
								{
										return true;
								}
			m_subscription = subscription;

			InitDiagram();

			subscription.DataChanged += new Opc.Da.DataChangedEventHandler(OnDataChange);
			return true;
		}

		public bool SetDiagramItems(Opc.Da.Server server, int refreshIntv)
		{
			// Returns false for a null server; otherwise reads once at once, then polls every
			// refreshIntv milliseconds.
			if (server == null)
			{
				return false;
			}
			m_server = server;
			m_subscription = null;

			InitDiagram();

			DoRead();
			timer1.Interval = refreshIntv;
			timer1.Enabled = true;
			return true;
		}
		
		private void InitDiagram()
		{
			// The grid layout is set here only when a subscription is present.
			if (m_subscription == null)
			{
				return;
			}
			try
			{
				// set the number of rows to two
				C1FG.Rows.Count = 2;
				// set the number of columns to 4
				C1FG.Cols.Count = 4;

				C1FG.Cols.Fixed = 0;
				C1FG.Rows.Fixed = 1;

				C1FG.AutoSizeCols();
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void OnDataChange(object subscriptionHandle, object requestHandle, Opc.Da.ItemValueResult[] values)
		{
			// OPC callbacks can arrive on another thread; the call is posted with the same
			// arguments to the form's thread, and this invocation returns.
			if (InvokeRequired)
			{
				Opc.Da.DataChangedEventHandler caller = new Opc.Da.DataChangedEventHandler(OnDataChange);
				object[] args = new object[3];
				args[0] = subscriptionHandle;
				args[1] = requestHandle;
				args[2] = values;
				BeginInvoke(caller, args);
				return;
			}
			try
			{
				if (m_subscription == null)
				{
					return;
				}
				if (values == null || values.Length == 0)
				{
					return;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void DoRead()
		{
			try
			{
				Opc.Da.ItemValueResult[] values = null;
				
				if(m_subscription != null)
				{
					values = m_subscription.Read(m_subscription.Items);
				}
				else
				{
					// Without a subscription one fixed item is read, with its name doubling as the
					// client handle so the ClientHandle check below passes.
					Opc.Da.Item[] items = new Opc.Da.Item[1];
					items[0] = new Opc.Da.Item();
					items[0].ItemName = "PELRAVEL_Internals/DebugInfo";
					items[0].ItemPath = "";
					items[0].ClientHandle = items[0].ItemName ;
					values = m_server.Read(items);
				}

				foreach (Opc.Da.ItemValueResult value in values )
				{
					// Results with no client handle or no value are skipped and add no row.
					if ((value.ClientHandle != null) && (value.Value != null))
					{
						CheckValuesForDisplaying(value);
					}
				}
				C1FG.AutoSizeCols();
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
		
		private void CheckValuesForDisplaying(Opc.Da.ItemValueResult value)
		{
			//printing PELRAVELInfo
			string szDebugInfo = Opc.Convert.ToString(value.Value);

			if (szDebugInfo != null)
			{
				// Inserting at index 1 puts each new entry directly under the header row, so the
				// oldest entries move to the bottom.
				C1FG.Rows.Insert(1);
				int nStartIndex = szDebugInfo.IndexOf("[ ");
				int nEndIndex = szDebugInfo.IndexOf(" ] ");
				// Example: "[ 12:00:01 ] text" gives nStartIndex 0 and nEndIndex 10, so column 0
				// gets "12:00:01" and column 1 gets "text"; without both markers in that order,
				// the whole string goes to column 1.
				if(nStartIndex != -1 && nEndIndex != - 1 && nEndIndex > nStartIndex)
				{
					string szZeit = szDebugInfo.Substring(nStartIndex + 2, nEndIndex - nStartIndex - 2);
					C1FG[1, 0] = szZeit;
					C1FG[1, 1] = szDebugInfo.Substring(nEndIndex + 3);
				}
				else
				{
					C1FG[1, 1] = szDebugInfo;
				}
			}
			//printing Qualitäten

			string szQualität = "";
			if (value.QualitySpecified)
			{
				szQualität += value.Quality.QualityBits.ToString(); 
				if (value.Quality.LimitBits != 0)
				{
					szQualität += ", ";
					szQualität += value.Quality.LimitBits.ToString(); 
				}
				if (value.Quality.VendorBits != 0)
				{
					// Vendor bits are appended in hexadecimal, e.g. 26 becomes ", 1A".
					szQualität += String.Format(", {0:X}", value.Quality.VendorBits );
				}
			}
			C1FG[1, 2] = szQualität;
			//Printing Lesezeiten
			C1FG[1, 3] = value.TimestampSpecified?Opc.Convert.ToString(value.Timestamp):"";

			// With 201 rows, the 11 rows from index 190 on are removed, leaving 190 rows.
			if (C1FG.Rows.Count > 200)
			{
				C1FG.Rows.RemoveRange(190, C1FG.Rows.Count-190);
			}
			C1FG.AutoSizeCols();
		}

		private bool RemoveItemsFromSubscription()
		{
			try
			{
				Opc.ItemIdentifier[] opcItems = new Opc.ItemIdentifier[m_subscription.Items.Length];
				int nIndex = 0;
				foreach(Opc.Da.Item item in m_subscription.Items)
				{
					opcItems[nIndex] = new Opc.ItemIdentifier(item.ItemName);
					opcItems[nIndex].ItemName = item.ItemName;
					opcItems[nIndex].ItemPath = item.ItemPath;
					opcItems[nIndex].ClientHandle = item.ClientHandle;
					opcItems[nIndex].ServerHandle = item.ServerHandle;
					nIndex++;
				}

				 Opc.IdentifiedResult[] results = m_subscription.RemoveItems(opcItems);
				// True only when the server returns at least one result; exceptions are written to
				// the console and give false.
				if (results.Length > 0)
				{
					return true;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return false;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// The timer is stopped during the read and restarted afterwards, so the next interval
			// is counted from the end of the read.
			timer1.Enabled = false;
			DoRead();
			timer1.Enabled = true;
		}
	}
}
