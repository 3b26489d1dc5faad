/*
 * Shows the items of an OPC DA subscription in a six-column grid (name, description, measured
 * value, engineering units, quality, timestamp) and keeps the grid current. SetDiagram builds a
 * subscription from a stored TABLE layout and hands it to SetDiagramItems. InitDiagram then fills
 * the rows and item properties, an initial DoRead fills the values, and later DataChanged events
 * arrive through OnDataChange. CheckValuesForDisplaying finds each value's row by the item name
 * kept in the row's UserData. A timer checks that the MDI parent still holds a server; if not, it
 * marks every row not connected and rebuilds the subscription from the grid's names. m_NoDecimals
 * carries per-item decimal counts from property loading to value formatting.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Xml.Serialization;
using System.Globalization; 
using Opc;
using Opc.Da;
using C1.Win.C1Chart; 
using TordeVel;
using Server = Opc.Da.Server;
using ResultID = Opc.ResultID;
using ItemResult = Opc.Da.ItemResult;
using Convert = System.Convert;

namespace GALMEVIA
{
	/// <summary>
	/// Summary description for TableDiagramForm.
	/// </summary>
	internal class TableDiagramForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Runs at the subscription's update rate. Each tick handler stops it while working and
		/// restarts it at the end.
		/// </summary>
		private System.Windows.Forms.Timer CheckTimer;
		internal C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
		private System.Windows.Forms.ContextMenuStrip contextMenuTable;
		private System.Windows.Forms.ToolStripMenuItem ShowItemPropertiesMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem SendSingleValueMI;
		private System.Windows.Forms.ToolStripMenuItem SendToAllValuesMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem AddItemMI;
		private System.Windows.Forms.ToolStripMenuItem RemoveItemMI;
    private string m_CultureString = "de";
		/// <summary>
		/// Refresh period in milliseconds, copied from the subscription state. ReCreateSubscription
		/// reuses it when it builds a replacement subscription.
		/// </summary>
		internal int UpdateRate = 1000;
		private Subscription m_subscription = null;
		private Server m_server = null;
		private PELRAVELResources m_Res;
		/// <summary>
		/// Once this is false, every tick takes the reconnect branch. It becomes true again only
		/// when ReCreateSubscription creates a subscription.
		/// </summary>
		private bool m_bServerAvailable = true;
		/// <summary>
		/// Set when a DataChanged event carries no values. The next tick with a server present then
		/// performs one full read.
		/// </summary>
		private bool m_bDoRead = false;
		/// <summary>
		/// Maps item name to the decimal count from the NODECIMALS property. Only the first value
		/// stored for a name is kept, and RemoveItemMI_Click drops the entry with its row.
		/// </summary>
		private Hashtable m_NoDecimals = new Hashtable();
		private MSICONFIGSTRUCT m_ConfigData;
		
		internal TableDiagramForm(string CultureString, PELRAVELResources Res, MSICONFIGSTRUCT ConfigData)
		{
			// Set CultureString
			m_CultureString = CultureString;
			m_ConfigData = ConfigData;
			//
			// initialization for multi language
			m_Res = Res;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent because it needs the controls to exist before it can
			// change their texts.
			m_Res.ChangeTextInForm(this);

			ChangeContextMenu();
			// Must follow InitializeComponent, because the designer disables the two send items
			// and this call overrides that state.
			EnDisContextMenuItems();

			// Header row texts. Their column order matches the indexes used when values arrive: 2
			// for value, 4 for quality and 5 for timestamp.
			c1FlexGrid1[0, 0] = m_Res.GetString("NAME");
			c1FlexGrid1[0, 1] = m_Res.GetString("DESCR");
			c1FlexGrid1[0, 2] = m_Res.GetString("MEASVAL");
			c1FlexGrid1[0, 3] = m_Res.GetString("EU");
			c1FlexGrid1[0, 4] = m_Res.GetString("QUALITY");
			c1FlexGrid1[0, 5] = m_Res.GetString("DATTIM");
			
			//
			// Required for Reseting the SplitConainer, because it is used in the MDI form
			//
			this.splitContainer1.SplitterDistance = this.splitContainer1.Panel1MinSize;
		}

		/// <summary>
		/// Change of ContextMenu texts for multi language
		/// </summary>
		private void ChangeContextMenu()
		{
			ShowItemPropertiesMI.Text = m_Res.GetString("ShowItemPropertiesMI");
			SendSingleValueMI.Text = m_Res.GetString("SendSingleValueMI");
			SendToAllValuesMI.Text = m_Res.GetString("SendToAllValuesMI");
			AddItemMI.Text = m_Res.GetString("AddLineItemMI");
			RemoveItemMI.Text = m_Res.GetString("RemoveLineItemMI");
		}
		private void EnDisContextMenuItems()
		{
			// All five context menu items share this one flag, so they are enabled or disabled
			// together.
			bool Menu = m_ConfigData.CnfConfig.MenuVisible;

			ShowItemPropertiesMI.Enabled = Menu;
			SendSingleValueMI.Enabled = Menu;
			SendToAllValuesMI.Enabled = Menu;
			AddItemMI.Enabled = Menu;
			RemoveItemMI.Enabled = Menu;
		}
		internal bool SetDiagramItems(Subscription subscription, ArrayList[] selectedItems)
		{
			// A null subscription leaves the form unchanged and still reports success.
			if(subscription == null) return true;

			m_subscription = subscription;		
			m_server = m_subscription.Server;
				
			InitDiagram();
				
			SubscriptionState state = m_subscription.State;
			// setting of refresh rate in [ms]
			CheckTimer.Interval = state.UpdateRate;
			this.UpdateRate = state.UpdateRate;
			// The timer is held off during the first synchronous read, so a tick cannot start a
			// read or reconnect at the same time.
			CheckTimer.Enabled = false;
			DoRead();

			// Handler is attached only after the initial read has filled the grid, and the timer
			// restarts after that.
			subscription.DataChanged += new DataChangedEventHandler(OnDataChange);
			CheckTimer.Enabled = true;
			
			return true;
		}
		/// <summary>
		/// Restores one stored table view. Window geometry is applied only when both stored width
		/// and height are positive. Without item IDs the method returns without creating a
		/// subscription.
		/// </summary>
		internal void SetDiagram(Server Server, TABLE Chart)
		{
			try
			{
				ArrayList[] selectedItems = null;

				if(Chart.Width > 0 && Chart.Height > 0)
				{
					WindowState = Chart.WindowState;
					Left = Chart.Left;
					Top = Chart.Top;
					Height = Chart.Height;
					Width = Chart.Width;
				}
				if(Chart.ItemID != null && Chart.ItemID.Length > 0)
				{
					selectedItems = new ArrayList[1];
					selectedItems[0] = new ArrayList();
				}
				else return;

				// create item identifiers with arraylist of item names of configuration
				for(int i = 0; i < Chart.ItemID.Length; i++)
				{
					Opc.ItemIdentifier itemIdentifyer = new Opc.ItemIdentifier();
					itemIdentifyer.ItemName = Chart.ItemID[i];
					itemIdentifyer.ItemPath = null;
					// The client handle is the hash of the item name. Rows are matched by
					// ItemName, not by this handle.
					itemIdentifyer.ClientHandle = Chart.ItemID[i].GetHashCode();
					selectedItems[0].Add(itemIdentifyer);
				}
				Subscription subscription = OPCUTILS.CreateSubscription(Server, Chart.Refresh, selectedItems, false, null);
				if(subscription != null)
				{
					ItemResult[] resultsAdd = OPCUTILS.AddItemsToSubscription(subscription, selectedItems);
					// if error, show all the OPC errors
					for(int j = 0 ; j < resultsAdd.Length ; j++)
					{
						// Each failed item gets its own log entry and its own message box. The
						// loop goes on for the remaining items.
						if(resultsAdd[j].ResultID != ResultID.S_OK)
						{
							string ErrorMsg = resultsAdd[j].ItemName + " : " + OPCUTILS.GetErrorText(resultsAdd[j].ResultID, subscription);
							DebugInfo.AddMessageToLogFile((short)1, ErrorMsg);
							MessageBox.Show(ErrorMsg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					// SetDiagramItems runs only if at least one item was actually added to the
					// subscription.
					if(subscription.Items != null && subscription.Items.Length > 0) 
						SetDiagramItems(subscription, selectedItems);
				}
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-TD4) Exception: " + ex.Message);
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Rebuilds the whole grid from m_subscription.Items with one header row. For example, 3
		/// items give Rows.Count = 4, with items in rows 1 to 3.
		/// </summary>
		private void InitDiagram()
		{
			if(m_subscription == null) return;

			try
			{
				short index = 0;

				c1FlexGrid1.Cols.Count = 6;
				c1FlexGrid1.Rows.Count = m_subscription.Items.Length + 1;

				c1FlexGrid1.Cols.Fixed = 0;
				c1FlexGrid1.Rows.Fixed = 1;

				// first column
				c1FlexGrid1.Col = 0;
				foreach(Opc.Da.Item item in m_subscription.Items)
				{
					c1FlexGrid1[index + 1, 0] = item.ItemName;
					// The item name stored in UserData is the key later used to route values,
					// removals and resubscription to this row.
					c1FlexGrid1.Rows[index + 1].UserData = item.ItemName;
					index++;
				}
		
				ItemPropertyCollection[] results = null;
				// fill description and engineering units columns with properties from the OPC server
				Server server = m_server;
				// Properties are requested in the order DESCRIPTION, ENGINEERINGUINTS, NODECIMALS.
				// That order is why results[i][0], [1] and [2] feed grid column 1, grid column 3
				// and m_NoDecimals.
				results = server.GetProperties(
					m_subscription.Items, 
					new PropertyID[] { Opc.Da.Property.DESCRIPTION, Opc.Da.Property.ENGINEERINGUINTS, Opc.Da.Property.NODECIMALS }, true);

				if(results.Length > 0)	// check the OPC server if return both property tags
				{
					Global.CheckProperties(results, m_subscription);

			
					index = 0;
					// The loop is bounded by both lengths, so a shorter result array leaves the
					// remaining rows without description and units.
					for(int i = 0 ; i < results.Length && i < m_subscription.Items.Length ; i++)
					{
						if(results[i].Count > 0)
						{
							if(results[i].ResultID.Succeeded())
							{
								if(results[i][0].ResultID == ResultID.S_OK)
									c1FlexGrid1[index + 1, 1] = results[i][0].Value;

								if(results[i][1].ResultID == ResultID.S_OK)
									c1FlexGrid1[index + 1, 3] = results[i][1].Value;

								// A decimal count is stored only when the name has none yet and
								// the server returned a non-null value, so an earlier value wins.
								if(!m_NoDecimals.Contains(m_subscription.Items[(int)index].ItemName) 
									&& (results[i][2].ResultID == ResultID.S_OK) && (results[i][2].Value != null))
									m_NoDecimals[m_subscription.Items[(int)index].ItemName] = 
										results[i][2].Value != null ? results[i][2].Value : 3;
							}
						}
						index++;
					}

				}
				
				// create styles for grid
				C1.Win.C1FlexGrid.CellStyle CStyle;
				// Named row styles referenced by CheckValuesForDisplaying and CheckTimer_Tick.
				// Limit states get colours, and failed or disconnected items get dark gray.
				CStyle = c1FlexGrid1.Styles.Add("Standard");
				CStyle.BackColor = Color.White;
				CStyle = c1FlexGrid1.Styles.Add("HiHi");
				CStyle.BackColor = Color.Red;
				CStyle = c1FlexGrid1.Styles.Add("Hi");
				CStyle.BackColor = Color.OrangeRed;
				CStyle = c1FlexGrid1.Styles.Add("Lo");
				CStyle.BackColor = Color.LightBlue;
				CStyle = c1FlexGrid1.Styles.Add("LoLo");
				CStyle.BackColor = Color.Blue;
				CStyle = c1FlexGrid1.Styles.Add("ERROR");
				CStyle.BackColor = Color.DarkGray;

				c1FlexGrid1.AutoSizeCols();
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-TD1) Exception: " + ex.Message);
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// DataChanged handler. When raised on a non-UI thread, it re-posts itself with the same
		/// arguments through BeginInvoke and returns, so grid writes happen only on the UI thread.
		/// </summary>
		private void OnDataChange(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
		{
			if (this.InvokeRequired)
			{
				DataChangedEventHandler updateValues = new DataChangedEventHandler(OnDataChange);
				this.BeginInvoke(updateValues, new object[] { subscriptionHandle, requestHandle, values});
				
				return;
			}
			try
			{
				if(m_subscription == null) return;

				// An empty notification does not update rows directly. It schedules a full read on
				// the next timer tick.
				if (values == null || values.Length == 0)
				{
					CheckTimer.Enabled = true;
					m_bDoRead = true;
					return;
				}

				foreach(ItemValueResult result in values)
				{
					// Results without a client handle are ignored.
					if(result.ClientHandle != null) CheckValuesForDisplaying(result);
				}
				c1FlexGrid1.AutoSizeCols();
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-TD2) Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Scans every data row and compares the row's UserData name with the value's ItemName.
		/// There is no break, so every row carrying that name is updated.
		/// </summary>
		private void CheckValuesForDisplaying(ItemValueResult value)
		{
			for(int i = 1 ; i < c1FlexGrid1.Rows.Count ; i++)
			{
				string ItemName = (string)c1FlexGrid1.Rows[i].UserData;
				if(value.ItemName == ItemName)
				{
					if(value.ResultID == ResultID.S_OK)
					{
						// Only double and float values with a known decimal count get fixed-point
						// formatting. Everything else goes through Opc.Convert.ToString.
						if(value.Value.GetType() == typeof(double) || value.Value.GetType() == typeof(System.Single))
						{
							if(m_NoDecimals.Contains(value.ItemName))
							{
								System.Double DValue = Convert.ToDouble(value.Value);							
								// A new NumberFormatInfo uses invariant settings, so the decimal
								// separator is "." whatever the culture. With 2 decimals, 12.3456
								// becomes "12.35".
								NumberFormatInfo NumberInfo = new NumberFormatInfo();
								NumberInfo.NumberDecimalDigits = 
									Convert.ToInt32(m_NoDecimals[value.ItemName]);
								c1FlexGrid1[i, 2] = DValue.ToString("F", NumberInfo);
							}
							else
								c1FlexGrid1[i, 2] = Opc.Convert.ToString(value.Value);
						}
						else
							c1FlexGrid1[i, 2] = Opc.Convert.ToString(value.Value);

						// Builds text such as "<quality bits>, <limit bits>, <vendor bits in
						// hex>". Limit and vendor parts appear only when they are non-zero.
						string QualStr = "";
						if(value.QualitySpecified)
						{
							QualStr += value.Quality.QualityBits.ToString();
							if(value.Quality.LimitBits != Opc.Da.limitBits.none)
							{
								QualStr += ", ";
								QualStr += value.Quality.LimitBits.ToString();
							}
							if(value.Quality.VendorBits != 0)
							{
								QualStr += String.Format(", {0:X}", value.Quality.VendorBits);
							}
						}
						c1FlexGrid1[i, 4] = QualStr;
						c1FlexGrid1[i, 5] = value.TimestampSpecified ? value.Timestamp.ToString() : "";
						
						// Row colour follows the limit bits. A high limit with vendor bit value 16
						// set uses HiHi, otherwise Hi. A low limit with vendor bit value 32 uses
						// LoLo, otherwise Lo. Any other case resets the row to Standard.
						switch(value.Quality.LimitBits)
						{
							case Opc.Da.limitBits.high: 
								if((value.Quality.VendorBits & 16) == 16)
									c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["HiHi"];
								else
									c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["Hi"];
								break;
							case Opc.Da.limitBits.low:
								if((value.Quality.VendorBits & 32) == 32)
									c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["LoLo"];
								else
									c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["Lo"];
								break;
							default:
								c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["Standard"];
								break;
						}
					}
					else
					{
						// A failed read shows dashes as the value and the server's error text in
						// the quality column, and the failure is logged.
						c1FlexGrid1[i, 2] = "-----";
						c1FlexGrid1[i, 4] = OPCUTILS.GetErrorText(value.ResultID, m_subscription);
						c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["ERROR"];
						DebugInfo.AddMessageToLogFile((short)1, value.ItemName + " : " + OPCUTILS.GetErrorText(value.ResultID, m_subscription));
					}
				}
			}
		}

		#region DoRead, CheckTimer_Tick, CheckForServer, ReCreateSubscription
		/// <summary>
		/// Synchronous read of all subscribed items, shown through the same path as change events.
		/// Exceptions are only logged.
		/// </summary>
		private void DoRead()
		{
			try
			{
				ItemValueResult[] results = null;
				if(m_subscription != null)
					results = m_subscription.Read(m_subscription.Items);

				foreach(ItemValueResult result in results)
				{
					if(result.ClientHandle != null)
					{
						CheckValuesForDisplaying(result);
					}
				}
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-TD3) Exception: " + ex.Message);
			}
		}

		private void CheckTimer_Tick(object sender, System.EventArgs e)
		{
			// The timer stays stopped while this tick reads or reconnects, so a slow call cannot
			// overlap the next tick.
			CheckTimer.Enabled = false;
			// Short-circuit: after the flag turns false, CheckForServer is skipped here and every
			// tick goes to the reconnect branch until ReCreateSubscription succeeds.
			if(m_bServerAvailable && CheckForServer())
			{
				if(m_bDoRead)
				{
					m_bDoRead = false;
					DoRead();
				}
				// nothing to do
			}
			else
			{
				m_bDoRead = false;
				m_bServerAvailable = false;
				// Marks every row as badNotConnected with the ERROR style before trying to
				// reconnect.
				for(int i = 1; i < c1FlexGrid1.Rows.Count; i++)
				{
					c1FlexGrid1[i, 4] = Opc.Da.qualityBits.badNotConnected.ToString();
					c1FlexGrid1.Rows[i].Style = c1FlexGrid1.Styles["ERROR"];
				}
				ReCreateSubscription();
			}
			CheckTimer.Enabled = true;
		}

		/// <summary>
		/// Returns true only when the MDI parent is GalmeViaMainForm and holds a server. Any
		/// exception, such as having no MDI parent, counts as no server.
		/// </summary>
		private bool CheckForServer()
		{
			try
			{
				if(this.MdiParent.GetType() == typeof(GalmeViaMainForm))
				{
					GalmeViaMainForm form = (GalmeViaMainForm)this.MdiParent;
					if(form.m_Server != null) 
						return true;
					else
						return false;
				}
			}
			catch{}
			return false;
		}

		/// <summary>
		/// Rebuilds a subscription on the main form's server from the item names held in the grid
		/// rows, at the stored UpdateRate. If there is no server or creation returns null, the flag
		/// stays false and the next tick tries again.
		/// </summary>
		private void ReCreateSubscription()
		{
			try
			{
				if(CheckForServer())
				{
					ArrayList[] selectedItems = new ArrayList[1];
					selectedItems[0] = new ArrayList();
					for(int i = 1; i < c1FlexGrid1.Rows.Count; i++)
					{
						string ItemName = (string)c1FlexGrid1.Rows[i].UserData;
						Opc.ItemIdentifier item = new Opc.ItemIdentifier();
						item.ItemName = ItemName;
						item.ItemPath = null;
						// Fresh GUID strings serve as client handles here, whereas SetDiagram uses
						// name hashes. Display matching relies only on names.
						item.ClientHandle = System.Guid.NewGuid().ToString();
						selectedItems[0].Add(item); 
					}
					GalmeViaMainForm form = (GalmeViaMainForm)this.MdiParent;
					Subscription subscription = OPCUTILS.CreateSubscription(form.m_Server, this.UpdateRate, selectedItems, false, null);
					if(subscription != null)
					{
						ItemResult[] resultsAdd = OPCUTILS.AddItemsToSubscription(subscription, selectedItems);
						subscription.DataChanged += new DataChangedEventHandler(OnDataChange);
						// The field now points to the new subscription, so later reads, removals
						// and closing act on it.
						m_subscription = subscription;
						m_bServerAvailable = true;
					}
				}
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-TD19) Exception: " + ex.Message);
			}
		}
		#endregion

		#region Close, Dispose
		/// <summary>
		/// When the MDI parent is closing, the method returns at once without detaching or
		/// cancelling the subscription. On any other close it unhooks OnDataChange, cancels the
		/// subscription on its server and clears the field.
		/// </summary>
		private void TableDiagramForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
				if(e.CloseReason == System.Windows.Forms.CloseReason.MdiFormClosing) 
				{
					e.Cancel = false;
					return;
				}
				if(m_subscription != null && m_subscription.Server != null)
				{
					m_subscription.DataChanged -= new DataChangedEventHandler(OnDataChange);
					m_subscription.Server.CancelSubscription(m_subscription);
					m_subscription = null;
				}
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-TD20) Exception: " + ex.Message);
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableDiagramForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.contextMenuTable = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ShowItemPropertiesMI = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.SendSingleValueMI = new System.Windows.Forms.ToolStripMenuItem();
			this.SendToAllValuesMI = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.AddItemMI = new System.Windows.Forms.ToolStripMenuItem();
			this.RemoveItemMI = new System.Windows.Forms.ToolStripMenuItem();
			this.CheckTimer = new System.Windows.Forms.Timer(this.components);
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
			this.contextMenuTable.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1MinSize = 4;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.c1FlexGrid1);
			this.splitContainer1.Size = new System.Drawing.Size(906, 498);
			this.splitContainer1.SplitterDistance = 20;
			this.splitContainer1.TabIndex = 0;
			// 
			// c1FlexGrid1
			// 
			this.c1FlexGrid1.ColumnInfo = resources.GetString("c1FlexGrid1.ColumnInfo");
			this.c1FlexGrid1.ContextMenuStrip = this.contextMenuTable;
			this.c1FlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.c1FlexGrid1.Location = new System.Drawing.Point(0, 0);
			this.c1FlexGrid1.Name = "c1FlexGrid1";
			this.c1FlexGrid1.Rows.Count = 16;
			this.c1FlexGrid1.Rows.DefaultSize = 17;
			this.c1FlexGrid1.Size = new System.Drawing.Size(882, 498);
			this.c1FlexGrid1.TabIndex = 0;
			// 
			// contextMenuTable
			// 
			this.contextMenuTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowItemPropertiesMI,
            this.toolStripSeparator2,
            this.SendSingleValueMI,
            this.SendToAllValuesMI,
            this.toolStripSeparator5,
            this.AddItemMI,
            this.RemoveItemMI});
			this.contextMenuTable.Name = "contextMenuStrip1";
			this.contextMenuTable.Size = new System.Drawing.Size(164, 126);
			// 
			// ShowItemPropertiesMI
			// 
			this.ShowItemPropertiesMI.Name = "ShowItemPropertiesMI";
			this.ShowItemPropertiesMI.Size = new System.Drawing.Size(163, 22);
			this.ShowItemPropertiesMI.Text = "Show Properties";
			this.ShowItemPropertiesMI.Click += new System.EventHandler(this.ShowItemPropertiesMI_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(160, 6);
			// 
			// SendSingleValueMI
			// 
			this.SendSingleValueMI.Enabled = false;
			this.SendSingleValueMI.Name = "SendSingleValueMI";
			this.SendSingleValueMI.Size = new System.Drawing.Size(163, 22);
			this.SendSingleValueMI.Text = "Send Value";
			this.SendSingleValueMI.Click += new System.EventHandler(this.SendSingleValueMI_Click);
			// 
			// SendToAllValuesMI
			// 
			this.SendToAllValuesMI.Enabled = false;
			this.SendToAllValuesMI.Name = "SendToAllValuesMI";
			this.SendToAllValuesMI.Size = new System.Drawing.Size(163, 22);
			this.SendToAllValuesMI.Text = "Send Values";
			this.SendToAllValuesMI.Click += new System.EventHandler(this.SendToAllValuesMI_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(160, 6);
			// 
			// AddItemMI
			// 
			this.AddItemMI.Name = "AddItemMI";
			this.AddItemMI.Size = new System.Drawing.Size(163, 22);
			this.AddItemMI.Text = "Add Items";
			this.AddItemMI.Click += new System.EventHandler(this.AddItemMI_Click);
			// 
			// RemoveItemMI
			// 
			this.RemoveItemMI.Name = "RemoveItemMI";
			this.RemoveItemMI.Size = new System.Drawing.Size(163, 22);
			this.RemoveItemMI.Text = "Remove Item";
			this.RemoveItemMI.Click += new System.EventHandler(this.RemoveItemMI_Click);
			// 
			// CheckTimer
			// 
			this.CheckTimer.Tick += new System.EventHandler(this.CheckTimer_Tick);
			// 
			// TableDiagramForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(906, 498);
			this.Controls.Add(this.splitContainer1);
			this.Name = "TableDiagramForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=TABLEDIA_FRM";
			this.Text = "TableDiagram";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.TableDiagramForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TableDiagramForm_FormClosing);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
			this.contextMenuTable.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private void TableDiagramForm_Load(object sender, System.EventArgs e)
		{
			// Needs MdiParent to be set before Load. Limiting the maximized bounds to the parent's
			// client rectangle keeps the maximized child inside the MDI client area.
			this.MaximizedBounds = this.MdiParent.ClientRectangle;
			WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}

		#region AddItemMenuItem_Click, RemoveItemMenuItem_Click, ShowItemPropertiesMI_Click, AddNewItemsToTable
		/// <summary>
		/// The current update rate is passed by ref to the selection dialog. Selected items are
		/// added to the existing subscription, then the timer is stopped, its interval refreshed,
		/// the new rows appended, a full read done and the timer restarted.
		/// </summary>
		private void AddItemMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				int updateRate = m_subscription.State.UpdateRate;

				// Shows the dialog to select new items
				SelectDiaItems dia = new SelectDiaItems(m_ConfigData, m_Res, m_CultureString);
				ArrayList[] selectedItems = dia.ShowDialog(m_server, ref updateRate, m_CultureString);
				if(selectedItems == null || selectedItems.Length < 1)
					return;

				if(m_subscription != null)
				{
					// Add new items to subscription
					OPCUTILS.AddItemsToSubscription(m_subscription, selectedItems);

					// Add new items to table
					if(m_subscription.Items != null && m_subscription.Items.Length > 0) 
					{
						SubscriptionState state = m_subscription.State;
						// setting of refresh rate in [ms]
						CheckTimer.Interval = state.UpdateRate;
						this.UpdateRate = state.UpdateRate;
						CheckTimer.Enabled = false;

						AddNewItemsToTable();
						DoRead();

						// Starting timer
						CheckTimer.Enabled = true;
					}
				}
			}
			catch(System.Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		/// <summary>
		/// The removal dialog offers the names of all grid rows. For each chosen name, the first
		/// matching subscription item is removed from the subscription and the first matching grid
		/// row is removed from the grid.
		/// </summary>
		private void RemoveItemMI_Click(object sender, System.EventArgs e)
		{
			ArrayList selectedItems = new ArrayList();
			try
			{
				for(int i = 1; i < c1FlexGrid1.Rows.Count; i++)
				{
					selectedItems.Add(c1FlexGrid1.Rows[i].UserData);
				}

				if(selectedItems.Count > 0)
				{
					SelectItemsToRemoveFrm dia = new SelectItemsToRemoveFrm(m_ConfigData, m_Res, m_CultureString);
					selectedItems = dia.ShowDialog(selectedItems);
					if(selectedItems != null && selectedItems.Count > 0)
					{
						// Remove Items from Subscription
						if(m_subscription != null && m_subscription.Items != null && m_subscription.Items.Length > 0) 
						{
							Opc.ItemIdentifier[] remItems = new Opc.ItemIdentifier[selectedItems.Count];
							int cnt = 0;
							foreach(string item in selectedItems)
							{
								foreach(Opc.Da.Item acItem in m_subscription.Items)
								{
									// The cnt bound keeps at most one identifier per selected name
									// within the array's size.
									if(acItem.ItemName == item && cnt < remItems.Length)
									{
										remItems[cnt] = acItem;
										cnt++;
										break;
									}
								}
							}
							if(cnt > 0) m_subscription.RemoveItems(remItems);
						}

						// Remove Items from Model
						foreach(string selectedItem in selectedItems)
						{
							// The row loop starts at 1 so the header row is never compared or
							// removed.
							if(c1FlexGrid1.Rows.Count > 1)
							{
								for(int i = 1; i < c1FlexGrid1.Rows.Count; i++)
								{
									if(c1FlexGrid1.Rows[i].UserData != null && c1FlexGrid1.Rows[i].UserData.GetType() == typeof(string))
									{
										if(selectedItem.CompareTo(c1FlexGrid1.Rows[i].UserData) == 0)
										{
											c1FlexGrid1.Rows.Remove(i);
											break;
										}
									}
								}
							}

							// Remove from Number of Decimals
							if(m_NoDecimals.ContainsKey(selectedItem)) m_NoDecimals.Remove(selectedItem);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		private void ShowItemPropertiesMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The dialog receives the whole current subscription.
				ShowItemPropertyForm dia = new ShowItemPropertyForm(m_CultureString, 
					m_ConfigData, m_Res);
				dia.ShowDialog(m_subscription);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void SendSingleValueMI_Click(object sender, System.EventArgs e)
		{
			SendValueForm dia = new SendValueForm(m_ConfigData, m_Res, m_CultureString);
			dia.ShowDialog();
		}

		private void SendToAllValuesMI_Click(object sender, System.EventArgs e)
		{
			SendValuesForm dia = new SendValuesForm();
			dia.ShowDialog();
		}

		/// <summary>
		/// Appends rows for items added after the existing ones, on the premise that new items sit
		/// at the end of m_subscription.Items. For example, 3 old items (4 rows) and now 5 items
		/// give rows 4 and 5 filled from items[3] and items[4].
		/// </summary>
		private void AddNewItemsToTable()
		{
			if(m_subscription == null) return;

			try
			{
				int RowIndex = c1FlexGrid1.Rows.Count;
				int index = 0;

				// Changing of Colum and Row Count
				c1FlexGrid1.Rows.Count = m_subscription.Items.Length + 1;
				c1FlexGrid1.Col = 0;

				// Filling the 1. column
				index = RowIndex - 1;
				for(; index < m_subscription.Items.Length; index++)
				{
					Opc.Da.Item item = m_subscription.Items[index];
					c1FlexGrid1[index + 1, 0] = item.ItemName;
					c1FlexGrid1.Rows[index + 1].UserData = item.ItemName;
				}

				// Filling the description and engineering units columns with properties from the OPC server
				ItemPropertyCollection[] results = null;
				Server server = m_subscription.Server;
				// Properties are fetched for all items, but only entries from RowIndex - 1 onward
				// are used. Their grid row is always i + 1.
				results = server.GetProperties(
					m_subscription.Items, 
					new PropertyID[] { Opc.Da.Property.DESCRIPTION, Opc.Da.Property.ENGINEERINGUINTS, Opc.Da.Property.NODECIMALS }, true);

				if (results.Length > 0)	// check the OPC server if return both property tags
				{
					Global.CheckProperties(results, m_subscription);
			
					index = RowIndex;
					for(int i = RowIndex - 1 ; i < results.Length && i < m_subscription.Items.Length ; i++)
					{
						if(results[i].Count > 0)
						{
							// Unlike InitDiagram, this path requires an exact S_OK on the item's
							// property collection, not merely success.
							if(results[i].ResultID == ResultID.S_OK)
							{
								// 2. Column Description
								if(results[i][0].ResultID == ResultID.S_OK)
									c1FlexGrid1[index, 1] = results[i][0].Value;

								// 4. Column Engineering Units
								if(results[i][1].ResultID == ResultID.S_OK && results[i][1].Value != null)
									c1FlexGrid1[index, 3] = results[i][1].Value;

								if(!m_NoDecimals.Contains(m_subscription.Items[i].ItemName) 
									&& results[i][2].ResultID == ResultID.S_OK && results[i][2].Value != null)
									m_NoDecimals[m_subscription.Items[i].ItemName] = 
										results[i][2].Value != null ? results[i][2].Value : 3;
							}
						}
						index++;
					}
				}

				c1FlexGrid1.AutoSizeCols();
			}
			catch (System.Exception ex)
			{
				DebugInfo.AddMessageToLogFile((short)1, "(NI-LD5_1) Exception: " + ex.Message);
				// Besides the log entry, the error is shown in a message box.
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
			}
		}
		#endregion
	}
}
