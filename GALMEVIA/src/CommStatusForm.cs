/*
 * Shows one grid row per status item taken from an OPC DA server, with interface, address,
 * quality, timestamp and status text, and colours each row by the parsed fieldbus status. The
 * constructor localizes the headers and creates the row styles. Init must then be called with a
 * server: it fills the rows from ComStatusUtil.GetStatusItems and subscribes to the items.
 * Data-change callbacks are marshalled to the UI thread and parsed into the grid, and an empty
 * callback schedules a single synchronous read two seconds later. Closing the form detaches the
 * handler and cancels the subscription.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using TordeVel;

namespace GALMEVIA
{
	public class CommStatusForm : System.Windows.Forms.Form
	{
		private PELRAVELResources m_Res;
		private MSICONFIGSTRUCT m_ConfigData;
		private Opc.Da.Server m_Server;
		private Opc.Da.Subscription m_Subscription;
		private string m_CultureString = "de";
	    private System.Collections.ArrayList m_StatusItems = new System.Collections.ArrayList();
  
		private System.ComponentModel.IContainer components;
		internal C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		private System.Windows.Forms.Timer CheckTimer;

	
		public CommStatusForm(string CultureString, MSICONFIGSTRUCT ConfigData, PELRAVELResources Res)
		{
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				m_CultureString = CultureString;
				m_ConfigData = ConfigData;
				m_Res=Res;
			
				if (m_Res!=null)
				{
					m_Res.ChangeTextInForm(this);
				}

				//Grid-Titel holen und setzen
				C1FG[0,0] = m_Res.GetString("INTERNAL_IFC");  
				// Row 0 is the header row, and columns 0 to 4 are the ones filled later by Init
				// and CheckValuesForTableDisplay.
				C1FG[0,1] = m_Res.GetString("DEV_ADDR");	
				C1FG[0,2] = m_Res.GetString("QUALITY");
				C1FG[0,3] = m_Res.GetString("DATTIM");
				C1FG[0,4] = m_Res.GetString("COMMSTATUS");

				//Styles erzeugen für Anzeigezustände
				C1.Win.C1FlexGrid.CellStyle Sty = C1FG.Styles.Add("NOCOMM");	
				// These styles are looked up by name in CheckValuesForTableDisplay and assigned to
				// whole rows.
				Sty.BackColor = System.Drawing.Color.Red;

				Sty = C1FG.Styles.Add("COMMOK");
				Sty.BackColor = System.Drawing.Color.Green;

				Sty = C1FG.Styles.Add("COMMUNDEF");
				Sty.BackColor = System.Drawing.Color.White;

				Sty = C1FG.Styles.Add("BAD");
				Sty.BackColor = System.Drawing.Color.Black;
				
                C1FG.AutoSizeCols();

				// The timer stays off until OnDataChanged receives an empty value set.
				// CheckTimer_Tick switches it off again, so each arming gives exactly one read.
				CheckTimer.Interval = 2000;
				CheckTimer.Enabled = false;
			}
			catch(Exception ex)
			{				
				DebugInfo.AddMessageToLogFile((short)(DEBUGSTUFFTYPE.TYP_ERROR), "(NI-CS1) Exception: " + ex.Message);
			}
		}

	    /// <summary>
	    /// Form initialisieren, Subscription aufbauen und Daten vorbereiten
	    /// </summary>
	    public void Init(Opc.Da.Server Server)
	    {
			m_Server = Server;
			try
			{	
				// With no server, the grid keeps only its header row and no subscription is
				// created.
				if (m_Server==null)
				{
					return;
				}
				
				// create item configuration
			    System.Collections.ArrayList[] ItemArray = ComStatusUtil.GetStatusItems(m_Server);

				if (ItemArray!=null)
				{
					// There is one data row per entry of ItemArray[0] plus the header, so 3 items
					// give 4 rows, numbered 1 to 3 for data.
					C1FG.Rows.Count = ItemArray[0].Count+1;
					int j=1;
					int a;
					foreach (Opc.ItemIdentifier itemID in ItemArray[0])
					{
						((C1.Win.C1FlexGrid.RowCol)C1FG.Rows[j]).UserData = itemID.ItemName;
						// The item name is kept in the row's UserData so that results can be
						// matched back by name. "IFC_03" yields "03" and "Addr_012" yields "012".
						// If fewer characters follow, Substring throws and the catch ends Init.
						a = itemID.ItemName.IndexOf("IFC_");
						if (a!=-1)
						{
							C1FG[j,0] = itemID.ItemName.Substring(a+4,2);
						}
						a = itemID.ItemName.IndexOf("Addr_");
						if (a!=-1)
						{
							C1FG[j,1] = itemID.ItemName.Substring(a+5,3);
						}				
						
						j++;
					}

					// create the subscription.
					m_Subscription = OPCUTILS.CreateSubscription(m_Server,1000, ItemArray, false, null);

					// add the items to the subscription.
					if (m_Subscription != null)
					{
						// Each item that fails to be added is logged and also reported in its own
						// message box.
						Opc.Da.ItemResult[] results = OPCUTILS.AddItemsToSubscription(m_Subscription, ItemArray);

						// check for errors.
						for (int ii = 0; ii < results.Length; ii++)
						{
							if (!results[ii].ResultID.Succeeded())
							{
								string errTxt = results[ii].ItemName + " : " + OPCUTILS.GetErrorText(results[ii].ResultID, m_Subscription);
								DebugInfo.AddMessageToLogFile((short)(DEBUGSTUFFTYPE.TYP_ERROR), errTxt);
								MessageBox.Show(errTxt, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}

						}
						if (m_Subscription.Items!=null && m_Subscription.Items.Length>0)
						{
							m_Subscription.DataChanged += new Opc.Da.DataChangedEventHandler(OnDataChanged);
						}
						else
						{
							m_Server.CancelSubscription(m_Subscription);
						}
					}

					C1FG.Sort(C1.Win.C1FlexGrid.SortFlags.Ascending, 1);
					C1FG.Sort(C1.Win.C1FlexGrid.SortFlags.Ascending, 0);
				}
			}
			catch(Exception ex)
			{				
				DebugInfo.AddMessageToLogFile((short)(DEBUGSTUFFTYPE.TYP_ERROR), "(NI-CS2) Exception: " + ex.Message);
			}
	    }

	    /// <summary>
	    /// Funktion für Subscriptionmechanismus
	    /// </summary>
	    private void OnDataChanged(object subscriptionHandle, object requestHandle, Opc.Da.ItemValueResult[] values)
		{
			// Subscription callbacks can arrive off the UI thread. The call is re-posted with
			// BeginInvoke so that the grid is only touched on the UI thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Opc.Da.DataChangedEventHandler(OnDataChanged), new Object[]{subscriptionHandle, requestHandle, values});
				return;
			}

			try
			{	
				if (m_Subscription == null)
				{	
					return;
				}

				// An empty change set arms CheckTimer, so DoRead fetches the current values two
				// seconds later.
				if (values == null || values.Length == 0)
				{
					CheckTimer.Enabled = true;
					return;
				}

				foreach (Opc.Da.ItemValueResult ItemRes in values)
				{
					// check if the item value changed.
					if (ItemRes.ClientHandle != null)
					{
						CheckValuesForTableDisplay(ItemRes);			
					}
				}
			}
			catch(Exception ex)
			{				
				DebugInfo.AddMessageToLogFile((short)(DEBUGSTUFFTYPE.TYP_ERROR), "(NI-CS3) Exception: " + ex.Message);
			}
		}
		
	    //Ausgabe der Werte in die Tabelle
		private void CheckValuesForTableDisplay(Opc.Da.ItemValueResult value)
		{
			// The search starts at 1 to skip the header, and every row whose stored name matches
			// is updated.
			for (int i=1;i<C1FG.Rows.Count;i++)
			{
				string ItemName = (string)((C1.Win.C1FlexGrid.RowCol)C1FG.Rows[i]).UserData;
				if (value.ItemName == ItemName)
				{
					string QualityStr = "";
					if (value.QualitySpecified)
					{
						// The quality column shows the QualityBits enum name, or stays empty when
						// no quality is specified.
						QualityStr = value.Quality.QualityBits.ToString();
					}
					C1FG[i,2] = QualityStr;
					C1FG[i,3] = value.TimestampSpecified ? value.Timestamp.ToString() : "";

					if (value.Value != null && value.Value.GetType() == typeof(string))
					{
						string Val =(string)value.Value;
						if (!String.IsNullOrEmpty(Val))
						{
							int a = Val.IndexOf("Status=");
							if (a!=-1)
							{
								int iStatus = -2;
								// The search for ';' starts at the '=' sign, so pos counts from
								// there. For "X;Status=12;ok": a=2, the search runs over "=12;ok",
								// and pos=3.
								int pos = Val.Substring(a+"Status=".Length-1).IndexOf(";");
								if (pos!=-1)
								{
									// The offset a+7 and length pos-1 extract the digits, giving
									// "12" in the example. A non-numeric value makes ToInt32
									// throw, and the caller's catch then skips the remaining
									// values.
									string SubStr = Val.Substring(a+"Status=".Length,pos-1);
									iStatus = System.Convert.ToInt32(SubStr);

									// Skipping a+pos+7 characters lands after the ';', so the
									// status column shows "ok". Without "Status=" or ';', the
									// status column and row style stay unchanged.
									Val = Val.Substring(a+pos+"Status=".Length);
									C1FG[i,4] = Val;
									// Lost communication turns the row red, OK turns it green, and
									// any other value turns it white.
									if (iStatus == (int)enFieldbusStatus.Communication_LOST) //no communication to field device
									{
										((C1.Win.C1FlexGrid.RowCol)C1FG.Rows[i]).Style = C1FG.Styles["NOCOMM"];
									}

									else if (iStatus == (int)enFieldbusStatus.Communication_OK) //communication to field device ok
									{
										((C1.Win.C1FlexGrid.RowCol)C1FG.Rows[i]).Style = C1FG.Styles["COMMOK"];
									}
									else
									{
										((C1.Win.C1FlexGrid.RowCol)C1FG.Rows[i]).Style = C1FG.Styles["COMMUNDEF"];
									}
								}
							}
						}
					}
				}
			}
			C1FG.AutoSizeCols();
		}

		//Timer CheckTimer
		private void CheckTimer_Tick(object sender, System.EventArgs e)
		{
			//Timer deaktivieren
			CheckTimer.Enabled=false;
			DoRead();
		}

		//Primitives Lesen der OPC Werte
		private void DoRead()
		{
			try
			{
				Opc.Da.ItemValueResult[] results = null;
				if (m_Subscription!=null)
				{
					// A synchronous read of all subscribed items, fed through the same display
					// path as subscription callbacks.
					results = m_Subscription.Read(m_Subscription.Items);
				}

				foreach (Opc.Da.ItemValueResult ItemRes in results)
				{
					// check if the item value changed.
					if (ItemRes.ClientHandle != null)
					{
						CheckValuesForTableDisplay(ItemRes);			
					}
				}
			}
			catch(Exception ex)
			{				
				DebugInfo.AddMessageToLogFile((short)(DEBUGSTUFFTYPE.TYP_ERROR), "(NI-CS4) Exception: " + ex.Message);
			}
		}

		//Event beim Schliessen der Dialogs Freigabe der Resourcen und Abmelden der Subscription
		private void CommStatusForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
				if (m_Subscription!=null)
				{
					if (m_Subscription.Server!=null)
					{
						// The handler is detached before cancelling so that no further callbacks
						// arrive. Nulling the field makes any callback already queued by
						// BeginInvoke return at its null check.
						m_Subscription.DataChanged -= new Opc.Da.DataChangedEventHandler(OnDataChanged);
						m_Subscription.Server.CancelSubscription(m_Subscription);
						m_Subscription = null;
					}
				}
			}
			catch(Exception ex)
			{				
				DebugInfo.AddMessageToLogFile((short)(DEBUGSTUFFTYPE.TYP_ERROR), "(NI-CS20) Exception: " + ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The grid starts with only the header row, and its column layout is loaded from the
		/// form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommStatusForm));
			this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.CheckTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
			this.SuspendLayout();
			// 
			// C1FG
			// 
			this.C1FG.ColumnInfo = resources.GetString("C1FG.ColumnInfo");
			this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
			this.C1FG.ExtendLastCol = true;
			this.C1FG.Location = new System.Drawing.Point(0, 0);
			this.C1FG.Name = "C1FG";
			this.C1FG.Rows.Count = 1;
			this.C1FG.Rows.DefaultSize = 17;
			this.C1FG.Size = new System.Drawing.Size(908, 513);
			this.C1FG.TabIndex = 3;
			// 
			// CheckTimer
			// 
			this.CheckTimer.Tick += new System.EventHandler(this.CheckTimer_Tick);
			// 
			// CommStatusForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(908, 513);
			this.Controls.Add(this.C1FG);
			this.Name = "CommStatusForm";
			this.Tag = "Res=COMMSTATUS_FRM";
			this.Text = "Kommunikationsstatus";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CommStatusForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
