/*
 * Shows OPC DA items in a grid, one row per item, with value, type, quality, timestamp and error
 * text, and runs a write function attached to each item. One SetDiagramItems overload takes an
 * existing subscription and gets values by data-change callbacks or by timer-driven async reads;
 * the other takes a server and an item list and polls with sync reads. Each batch of values first
 * goes through CheckForExecutingMsiFunction. Once 30 seconds have passed since setup, it parses
 * each item's MSIFUNCTION text and writes the item's value, or an array holding it, to a target
 * item through a second write subscription; the grid is filled afterwards, including the write
 * results. Array targets are cached between batches and refreshed from the write subscription only
 * by values stamped after the last send.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows.Forms;
using Opc;
using Opc.Da;
using TordeVel;



#endregion

namespace TalneTo
{
    /// <summary>
    /// Table display of OPC items with execution of their item functions.
    /// </summary>
    public class TableDia : System.Windows.Forms.Form
	{
        #region Private members

        /// <summary>
        /// Designer container owning the timers; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Start of the 30-second delay checked by CheckForExecutingMsiFunction, timer2 and timer3;
        /// SetDiagramItems resets it, so no function writes happen in the first 30 seconds after
        /// setup.
        /// </summary>
        private DateTime InitTime = DateTime.Now;
        /// <summary>
        /// Items copied from the subscription by the first SetDiagramItems overload; the
        /// parameterless InitDiagram builds one grid row per entry in this order.
        /// </summary>
        private ArrayList drawItems = new ArrayList();
        /// <summary>
        /// Item name to the first value of its MSIFUNCTION property, or null when the server
        /// returned no property for it; a name missing from the table and a null entry both mean no
        /// function runs and column 7 stays empty.
        /// </summary>
        private Hashtable m_MsiFunctions = new Hashtable();
        /// <summary>
        /// Target item name to its cached array value, kept only for targets addressed with an
        /// array index above 0. A null entry makes CheckForExecutingMsiFunction read the current
        /// array from the server before setting an element.
        /// </summary>
        private Hashtable m_FunctionArrayItems = new Hashtable();
        /// <summary>
        /// Target item name to the local time of its last write; OnWriteDataChange accepts a server
        /// value into the array cache only when its timestamp is later than this.
        /// </summary>
        private Hashtable m_TimestampSending = new Hashtable();

        /// <summary>
        /// The subscription handed in for callback or async reading; null in sync mode, where
        /// DoRead builds items from the grid instead.
        /// </summary>
        private Subscription m_subscription = null;
        /// <summary>
        /// Subscription holding every write target, created by CreateWriteSubscription and
        /// cancelled in Dispose; while it is null no values are collected for writing.
        /// </summary>
        private Subscription m_WriteSubscription = null;
        private C1.Win.C1FlexGrid.C1FlexGrid C1FG;
        private System.Windows.Forms.Timer timer1;
        private Opc.Da.Server m_server = null;
        /// <summary>
        /// Set by SetDiagramItems; timer1_Tick tells sync from async mode by it, and
        /// GetRefreshInterval and GetDeadBand report subscription values only in callback mode.
        /// </summary>
        private int ReadMode = 0; // 0=Callback 1=SyncRead 2=AsyncRead
        private MSIResources res;
        /// <summary>
        /// Locale passed to the server's error text lookup when no subscription locale is set.
        /// </summary>
        private string m_CultureString = "de"; 
        /// <summary>
        /// When set, the FormClosing handler lets the form close without asking.
        /// </summary>
        public  bool bDoClose = false; 


        /// <summary>
        /// Results of the latest write, read by DisplayWriteResult; each read path replaces it with
        /// the return of CheckForExecutingMsiFunction, which is null during the start delay.
        /// </summary>
        private ItemIdentifier[] m_results = null;
        /// <summary>
        /// Pending async read; while it is non-null timer1 starts no further read, and
        /// OnReadComplete clears it.
        /// </summary>
        private IRequest m_request = null;
        /// <summary>
        /// Set by the async write in CheckForExecutingMsiFunction and cleared by OnWriteComplete.
        /// </summary>
        private IRequest m_WriteRequest = null;

        /// <summary>
        /// Incremented for each async read and passed as its handle, so OnReadComplete only handles
        /// the completion of the latest read.
        /// </summary>
        private int m_handle;
        /// <summary>
        /// Same scheme for the writes in CheckForExecutingMsiFunction, matched in OnWriteComplete.
        /// </summary>
        private int m_WriteHandle;
        #endregion
        private StatusBar statusBar1;
        /// <summary>
        /// Shows an exception message cut to at most 100 characters; CheckForExecutingMsiFunction
        /// clears it after a batch without errors.
        /// </summary>
        private StatusBarPanel errorMsgPN;
        /// <summary>
        /// Shows how many items the last batch wrote and when.
        /// </summary>
        private StatusBarPanel lastwriteTimePN;
        private Timer timer2;
        /// <summary>
        /// Like timer2 but reads with a 1000 ms value; OnDataChange turns it on again when a
        /// callback brings no values, so another full read follows.
        /// </summary>
        private Timer timer3;
        /// <summary>
        /// Items read by timer1 in async mode, taken from the subscription at setup.
        /// </summary>
        private Item[] m_items;

        #region Constructor and Destructor

        

		/// <summary>
		/// Loads the texts for the given culture and puts them on the form; a failure is shown in a
		/// message box and the form is still built.
		/// </summary>
		public TableDia(string szCulture)
		{
            // Runs first so the controls exist when their texts are replaced below.
            InitializeComponent();
            try
            { 
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor; 
                m_CultureString = szCulture;
                res = new MSIResources(szCulture);
                // Aendern aller Texte im Form auf die Resource-Texte
                res.ChangeTextInForm(this);
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
            catch(Exception except)
            {
                MessageBox.Show(except.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reset again so the cursor is also restored when the try block stops before its own
            // reset.
            this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                try
                {
			        if (components != null) 
			        {
				        components.Dispose();
			        }

			        // Each subscription is cancelled on its own server; an error here is shown
			        // rather than thrown, and base disposal still runs.
			        if (m_subscription != null && m_subscription.Server != null)
			        {
                        m_subscription.Server.CancelSubscription(m_subscription);
                        m_subscription = null;
			        }
                    if (m_WriteSubscription != null && m_WriteSubscription.Server != null)
                    {
                        m_WriteSubscription.Server.CancelSubscription(m_WriteSubscription);
                        m_WriteSubscription = null;
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
   			base.Dispose(disposing);
		}
		#endregion

        #region Methods

        /// <summary>
        /// Describes the shown items as one ITEMPARAM per data row, taken from the item name in the
        /// row's UserData with an empty path; row 0 is the header, so a grid of 4 rows gives 3
        /// entries.
        /// </summary>
        public TABLEDIA GetDiagramInfos()
        {
            TABLEDIA tableDia = new TABLEDIA();
            tableDia.ItemParam = new ITEMPARAM[this.C1FG.Rows.Count - 1];
            for (int i = 1; i < this.C1FG.Rows.Count; i++)
            {
                tableDia.ItemParam[i - 1].ItemName = (string)this.C1FG.Rows[i].UserData;
                tableDia.ItemParam[i - 1].ItemPath = "";
            }

            return tableDia;
        }

        public int GetReadMode()
        { 
            return ReadMode;
        }

        /// <summary>
        /// In callback mode the subscription's update rate is the refresh interval; otherwise
        /// timer1's interval, which SetDiagramItems sets to the requested rate in both polling
        /// modes and which keeps its designer value of 1000 ms when no items were set.
        /// </summary>
        public int GetRefreshInterval()
        {
            if ((ReadMode == 0) && (m_subscription != null))
            {
                return m_subscription.State.UpdateRate;
            }
            else
            {
                return this.timer1.Interval;
            }
        }

        /// <summary>
        /// The deadband only applies to a callback subscription; -1 is returned in the polling
        /// modes.
        /// </summary>
        public float GetDeadBand()
        {
            if ((ReadMode == 0) && (m_subscription != null))
            {
                SubscriptionState subState = m_subscription.State;
                return subState.Deadband;
            }
            else
            {
                return -1.0F;
            }
        }

        #endregion

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableDia));
            this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.errorMsgPN = new System.Windows.Forms.StatusBarPanel();
            this.lastwriteTimePN = new System.Windows.Forms.StatusBarPanel();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorMsgPN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lastwriteTimePN)).BeginInit();
            this.SuspendLayout();
            // 
            // C1FG
            // 
            this.C1FG.AllowEditing = false;
            this.C1FG.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.C1FG.ColumnInfo = resources.GetString("C1FG.ColumnInfo");
            this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1FG.ExtendLastCol = true;
            this.C1FG.Location = new System.Drawing.Point(0, 0);
            this.C1FG.Name = "C1FG";
            this.C1FG.Rows.DefaultSize = 17;
            this.C1FG.Size = new System.Drawing.Size(968, 437);
            this.C1FG.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 415);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.errorMsgPN,
            this.lastwriteTimePN});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(968, 22);
            this.statusBar1.TabIndex = 1;
            this.statusBar1.Text = "statusBar1";
            // 
            // errorMsgPN
            // 
            this.errorMsgPN.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.errorMsgPN.Name = "errorMsgPN";
            this.errorMsgPN.Width = 683;
            // 
            // lastwriteTimePN
            // 
            this.lastwriteTimePN.Name = "lastwriteTimePN";
            this.lastwriteTimePN.Width = 268;
            // 
            // timer2
            // 
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // timer3
            // 
            this.timer3.Interval = 1000;
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // TableDia
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(968, 437);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.C1FG);
            this.Name = "TableDia";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TableDia";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.TableDia_Resize);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TableDia_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorMsgPN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lastwriteTimePN)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        #region public methods

        /// <summary>
        /// Sets up callback or async reading on an existing subscription. A null subscription
        /// returns true and leaves the form empty. The MSIFUNCTION property of all items is fetched
        /// in one call and matched to the items by position; the table is only filled when the
        /// first result succeeded. If the property call throws, the error is swallowed,
        /// CreateWriteSubscription is skipped, m_WriteSubscription stays null and no function
        /// writes take place.
        /// </summary>
        public bool SetDiagramItems(Subscription subscription, bool bASyncRead, 
            int refreshIntv, string szName)
        {
            if(subscription == null)
                return true;

            m_subscription = subscription;
            m_server = m_subscription.Server;
            foreach(Item item in m_subscription.Items)
            {
                drawItems.Add(item);
            }

            // The grid rows must exist before any value arrives, since values are placed by
            // matching the name stored in each row.
            InitDiagram();

            ItemPropertyCollection[] properties = null;
            try
            {
                properties = m_server.GetProperties(m_subscription.Items,  
                    new PropertyID[] {Property.MSIFUNCTION}, true);
                if (properties.Length > 0)
                {
                    if (properties[0].ResultID.Succeeded())
                    {
                        // Both lengths bound the loop, so a shorter property result leaves the
                        // remaining items out of the table; only the first value of each item's
                        // property collection is kept.
                        for (int i = 0; (i < properties.Length) && (i < m_subscription.Items.Length); i++)
                        {
                            if (properties[i].Count > 0)
                            {
                                m_MsiFunctions[m_subscription.Items[i].ItemName] = properties[i][0].Value;
                            }
                            else
                            {
                                m_MsiFunctions[m_subscription.Items[i].ItemName] = null;
                            }
                        }
                    }
                }
                CreateWriteSubscription(refreshIntv, szName);
            }
            catch
            {
                properties =  null;
            }
            // Async mode reads m_items on every timer1 tick at the requested rate; callback mode
            // instead listens for DataChanged and turns on timer2 and timer3 for the delayed full
            // reads.
            if(bASyncRead)
            {
                ReadMode = 2; 
                this.Text = "TableDia (AsyncRead; Upd= " + refreshIntv.ToString() + "ms )";
                this.m_items = m_subscription.Items;
                timer1.Interval = refreshIntv;
                timer1.Enabled = true;
            }
            else
            {
                // get subscription state
                SubscriptionState subState = subscription.State;
                // The deadband appears in the window title as a percentage.
                float fDeadBand = subState.Deadband;
                ReadMode = 0; 
                this.Text = "TableDia (Callback; Upd= " + refreshIntv.ToString() + "ms ; DeadB.= " + fDeadBand.ToString() + "% )";
                subscription.DataChanged += new DataChangedEventHandler(OnDataChange);
                this.InitTime = DateTime.Now;
                this.timer2.Enabled = true;
                this.timer3.Enabled = true;
            }
            this.InitTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Sets up sync polling of the first item list through the server, with no read
        /// subscription. Returns false only for a null server; otherwise true, even when the
        /// property lookup fails.
        /// </summary>
        public bool SetDiagramItems(Opc.Da.Server server, 
          System.Collections.ArrayList[] selectedItems, 
            int refreshIntv, string szName)
        {
            if (server == null)
            {
                return false;
            }
            m_server = server;
            m_subscription = null;

            ReadMode = 1; 
            this.Text = "TableDia (SyncRead; Upd= " + refreshIntv.ToString() + "ms )";
            InitDiagram(selectedItems, true);

            ItemPropertyCollection[] properties = null;
            try
            {
                // Only entries of exactly type ItemIdentifier are copied; any other entry leaves
                // its slot null, while positions still line up with the property results by index.
                ItemIdentifier[] ids =  new ItemIdentifier[selectedItems[0].Count];
                for(int i=0; i<selectedItems[0].Count; i++)
                {
                    if(selectedItems[0][i].GetType() == typeof(Opc.ItemIdentifier))
                    {
                        ids[i] = (Opc.ItemIdentifier)selectedItems[0][i];
                    }
                }
                properties = m_server.GetProperties(ids,
                    new PropertyID[] {Property.MSIFUNCTION}, true);
                if (properties.Length > 0)
                {
                    if (properties[0].ResultID.Succeeded())
                    {
                        for (int i = 0; (i < properties.Length) && (i < selectedItems[0].Count); i++)
                        {
                            if (properties[i].Count > 0)
                            {
                                m_MsiFunctions[ids[i].ItemName] = properties[i][0].Value;
                            }
                            else
                            {
                                m_MsiFunctions[ids[i].ItemName] = null;
                            }
                        }
                    }
                }
                CreateWriteSubscription(refreshIntv, szName);
            }
            catch
            {
                properties = null;
            }
            this.InitTime = DateTime.Now;

            // The first read runs at once; because InitTime was just reset, it fills the grid but
            // writes nothing. timer1 then repeats it at refreshIntv.
            DoRead(refreshIntv);
            timer1.Interval = refreshIntv;
            timer1.Enabled = true;

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the grid from the first list: row 0 and column 0 are fixed, each item takes one
        /// row holding its name in column 0 and in UserData, and column 1 is hidden. For 3 items
        /// the grid gets 4 rows, with the items in rows 1 to 3. With bNoCallBack false a read
        /// subscription is required; a null or empty array leaves the grid untouched.
        /// </summary>
        private void InitDiagram(System.Collections.ArrayList[] selectedItems, bool bNoCallBack)
        {
            if ((!bNoCallBack) && (m_subscription == null))
            {
                return;
            }
            if ((selectedItems == null) || (selectedItems.Length < 1))
            {
                return;
            }
            try
            {
                short iRow = 0;
                this.C1FG.Rows.Count = selectedItems[0].Count + 1;
                this.C1FG.Cols.Fixed = 1; 
                this.C1FG.Rows.Fixed = 1; 
                this.C1FG.Col = 0;
                foreach (Opc.ItemIdentifier item in selectedItems[0])
                {
                    this.C1FG[iRow+1,0] = item.ItemName;
                    this.C1FG.Rows[iRow + 1].UserData = item.ItemName;
                    iRow++;
                }
                this.C1FG.Cols[1].Visible = false;
                this.C1FG.AutoSizeCols();

            }
            catch(Exception exc)
            { 
				MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same layout as the overload above, built from drawItems; does nothing without a read
        /// subscription.
        /// </summary>
        private void InitDiagram()
        {
            if(m_subscription == null)
                return;
            try
            {
                short iRow = 0;
                this.C1FG.Rows.Count = drawItems.Count + 1;
                this.C1FG.Cols.Fixed = 1; 
                this.C1FG.Rows.Fixed = 1; 
                this.C1FG.Col = 0;
                foreach(Opc.Da.Item item in drawItems)
                {
                    this.C1FG[iRow+1,0] = item.ItemName;
                    this.C1FG.Rows[iRow + 1].UserData = item.ItemName;
                    iRow++;
                }
                this.C1FG.Cols[1].Visible = false;
                this.C1FG.AutoSizeCols();

            }
            catch(Exception exc)
            { 
				MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// Data-change callbacks can arrive off the UI thread, so the call is posted to the UI
        /// thread with the same arguments and handled there.
        /// </summary>
        private void OnDataChange(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DataChangedEventHandler(OnDataChange), new object[] { subscriptionHandle, requestHandle, values });
                return;
            }
            try
            { 
                if(m_subscription == null)
                {
                    return;
                }
                if (values == null || values.Length == 0)
                {
                    // An empty callback turns timer3 on, so a full read follows once the start
                    // delay has passed.
                    timer3.Enabled = true;
                    return;
                }
                // Functions run before the grid is updated, and the write results they return are
                // shown in the same pass.
                Opc.IdentifiedResult[] results = CheckForExecutingMsiFunction(values);
                CheckValuesForDisplaying(values);
                m_results = results;
                DisplayWriteResult();
                
                this.C1FG.AutoSizeCols();

            }
            catch(Exception exc)
            { 
                // Exception text is cut to 100 characters to fit the status panel; the handlers
                // below use the same pattern.
                string temp;
                if (exc.Message.Length > 100)
                {
                    temp = exc.Message.Substring(0, 100);
                }
                else
                {
                    temp = exc.Message;
                }
                errorMsgPN.Text = temp;
            }
        }

        /// <summary>
        /// Completion of an async read started by timer1, posted to the UI thread like
        /// OnDataChange.
        /// </summary>
        private void OnReadComplete(object clientHandle, ItemValueResult[] results)
        {
                
            try
            { 

                if (InvokeRequired)
                {
                    BeginInvoke(new ReadCompleteEventHandler(OnReadComplete), new object[] { clientHandle, results });
                    return;
                }

                // Only the completion of the latest read is handled; clearing m_request then lets
                // the next timer1 tick start a new read.
                if (m_handle.Equals(clientHandle))
                {
                    Opc.IdentifiedResult[] results1 = CheckForExecutingMsiFunction(results);
                    CheckValuesForDisplaying(results);
                    m_results = results1;
                    DisplayWriteResult();

                    this.C1FG.AutoSizeCols();

                    m_request = null;
                }
            }
            catch(Exception exc)
            {
                string temp;
                if (exc.Message.Length > 100)
                {
                    temp = exc.Message.Substring(0, 100);
                }
                else
                {
                    temp = exc.Message;
                }
                errorMsgPN.Text = temp;
            }
        }

        /// <summary>
        /// Reads once and processes the values as a callback would. With a read subscription its
        /// items are read; otherwise one item is built per grid row from column 0. The name also
        /// serves as client handle, so every result carries the non-null handle the later steps
        /// require.
        /// </summary>
        private void DoRead(int refreshIntv)
        {            
            try
            { 
                ItemValueResult[] results = null;
                if(m_subscription != null)
                {
                    results = m_subscription.Read(m_subscription.Items);
                }
                else
                {
                    Opc.Da.Item[] items = new Opc.Da.Item[this.C1FG.Rows.Count - 1];
                    for(int i=0; i<this.C1FG.Rows.Count-1; i++)
                    {
                        items[i] = new Opc.Da.Item();
                        items[i].ItemName = (string)this.C1FG[i+1,0];
                        items[i].ItemPath = "";
                        items[i].ClientHandle = items[i].ItemName;
                        items[i].MaxAgeSpecified = true;
                        // Accepts cached values up to a tenth of the interval old above 1500 ms,
                        // else 150 ms: 2000 gives 200, while 1500 and 1000 give 150.
                        items[i].MaxAge = refreshIntv > 1500 ? refreshIntv/10 : 150;
                    }
                    results = m_server.Read(items);
                }

                Opc.IdentifiedResult[] results1 = CheckForExecutingMsiFunction(results);
                CheckValuesForDisplaying(results);
                m_results = results1;
                DisplayWriteResult();

                
                this.C1FG.AutoSizeCols();

            }
            catch(Exception exc)
            {
                string temp;
                if (exc.Message.Length > 100)
                {
                    temp = exc.Message.Substring(0, 100);
                }
                else
                {
                    temp = exc.Message;
                }
                errorMsgPN.Text = temp;
            }
        }

        /// <summary>
        /// Writes each result into every grid row whose UserData name equals the result's item
        /// name; results without a client handle are skipped. An exception for one result is shown
        /// in the status panel and the remaining results are still processed.
        /// </summary>
        private void CheckValuesForDisplaying(ItemValueResult[] values)
        {
            foreach (ItemValueResult result in values)
            {
                if (result.ClientHandle != null)
                {
                    try
                    {
                        for (int i = 1; i < C1FG.Rows.Count; i++)
                        {
                            string temp = (string)this.C1FG.Rows[i].UserData;
                            if (result.ItemName == temp)
                            {
                                // Columns 2 to 7 hold value, value type, quality, timestamp, error
                                // text and function text; columns 8 and 9 are filled by
                                // DisplayWriteResult.
                                this.C1FG[i, 2] = Opc.Convert.ToString(result.Value);
                                this.C1FG[i, 3] = result.Value != null ? Opc.Convert.ToString(result.Value.GetType()) : "";

                                string qualityText = "";
                                if (result.QualitySpecified)
                                {
                                    // Quality reads as the quality bits, then the limit bits when
                                    // not none, then the vendor bits in hex, joined by commas;
                                    // without a specified quality the cell is empty.
                                    qualityText += result.Quality.QualityBits;

                                    if (result.Quality.LimitBits != limitBits.none)
                                    {
                                        qualityText += ", ";
                                        qualityText += result.Quality.LimitBits;
                                    }
                                    if (result.Quality.VendorBits != 0)
                                    {
                                        qualityText += String.Format(", {0:X}", result.Quality.VendorBits);
                                    }
                                }
                                this.C1FG[i, 4] = qualityText;
                                this.C1FG[i, 5] = result.TimestampSpecified ? Opc.Convert.ToString(result.Timestamp) : "";
                                this.C1FG[i, 6] = GetErrorText(result.ResultID);

                                // The function text is shown only when the stored property value
                                // is a string.
                                if (m_MsiFunctions.Contains(temp))
                                {
                                    object obj = m_MsiFunctions[temp];
                                    if (obj != null && obj.GetType() == typeof(System.String))
                                    {
                                        this.C1FG[i, 7] = (string)(m_MsiFunctions[temp]);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        string temp;
                        if (exc.Message.Length > 100)
                        {
                            temp = exc.Message.Substring(0, 100);
                        }
                        else
                        {
                            temp = exc.Message;
                        }
                        errorMsgPN.Text = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Turns item values into writes. Within 30 seconds of InitTime it returns null and writes
        /// nothing. Otherwise each result whose item has a string function is parsed; a return of 1
        /// with a WRITEVALUESTRUCT names a target item and an array index. Other parse returns and
        /// other value types are ignored. The collected target values are written in one call and
        /// its results returned.
        /// </summary>
        private Opc.IdentifiedResult[] CheckForExecutingMsiFunction(ItemValueResult[] values)
        {
            Opc.IdentifiedResult[] results = null;
            Hashtable changedValues = new Hashtable();
            int iCountErrors = 0;

            DateTime NowTime = DateTime.Now;
            TimeSpan toTime = new TimeSpan(0);
            toTime = NowTime.Subtract(this.InitTime);
            if (toTime.TotalSeconds < 30.0)
            {
                return results;
            }

            object obj;
            foreach (ItemValueResult result in values)
            {
                if (result.ClientHandle != null)
                {
                    try
                    {
                        if (m_MsiFunctions.Contains(result.ItemName))
                        {
                            obj = m_MsiFunctions[result.ItemName];
                            if(obj != null && obj.GetType() == typeof(System.String))
                            {
                                string szFunction = (string)obj;
                                {
                                    PELRAVELFunction mFunc = new PELRAVELFunction();
                                    object write_value = null;
                                    ushort rc = mFunc.ParseExpression(szFunction, ref write_value);
                                    switch (rc)
                                    {
                                        case 1:
                                            {
                                                if (write_value.GetType() == typeof(WRITEVALUESTRUCT))
                                                {
                                                    string szItemName = ((WRITEVALUESTRUCT)write_value).szItemName;
                                                    int nArrayIndex = ((WRITEVALUESTRUCT)write_value).nArrayIndex;
                                                    // An index above 0 addresses an element, counted
                                                    // from 1, of an array target, and the whole array is
                                                    // then written; an index of 0 or less writes the
                                                    // source value itself to the target.
                                                    if (nArrayIndex > 0)
                                                    {
                                                        if (!m_FunctionArrayItems.Contains(szItemName))
                                                        {
                                                            m_FunctionArrayItems[szItemName] = null;
                                                        }
                                                        // The array is fetched from the server only when the
                                                        // cache holds none, then reused, so several source
                                                        // items addressing elements of one target each fill
                                                        // their own element in the same cached array and one
                                                        // write carries them all.
                                                        obj = m_FunctionArrayItems[szItemName];
                                                        if (obj == null)
                                                        {
                                                            Opc.Da.Item[] rItems =  new Opc.Da.Item[1];
                                                            rItems[0] = new Opc.Da.Item();
                                                            rItems[0].ItemName = szItemName;
                                                            rItems[0].ItemPath = "";
                                                            rItems[0].ClientHandle = szItemName;
                                                            Opc.Da.ItemValueResult[] reads = m_server.Read(rItems);
                                                            if (reads.Length > 0)
                                                            {
                                                                obj = Opc.Convert.Clone(reads[0].Value);
                                                                m_FunctionArrayItems[szItemName] = obj;
                                                            }
                                                        }
                                                        if ((szItemName != null) && (szItemName.Trim().Length > 0) && (obj != null))
                                                        {
                                                            object arr = obj;
                                                            // With index 3 and an array of 5 elements, element 2
                                                            // gets the source value; an array shorter than the
                                                            // index is left as it is but still written.
                                                            if (arr.GetType().IsArray && ((Array)arr).Length >= nArrayIndex)
                                                            {
                                                                ((Array)arr).SetValue(Opc.Convert.Clone(result.Value), nArrayIndex-1);
                                                            }
                                                            m_FunctionArrayItems[szItemName] = arr;
                                                            // Keyed by target, so when two sources name the same
                                                            // target in one batch the later value wins.
                                                            changedValues[szItemName] = Opc.Convert.Clone(arr);
                                                        }
                                                    }
                                                    else if ((szItemName != null) && (szItemName.Trim().Length > 0))
                                                    {
                                                        changedValues[szItemName] = Opc.Convert.Clone(result.Value);
                                                    }
                                                }
                                            }
                                            break;
                                        case 0:
                                            {
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        iCountErrors++;
                        string temp;
                        if (exc.Message.Length > 100)
                        {
                            temp = exc.Message.Substring(0, 100);
                        }
                        else
                        {
                            temp = exc.Message;
                        }
                        errorMsgPN.Text = temp;
                    }
                }
            }

            // do write
            {
                try
                {
                    // The array is sized for every changed name, but only names found in the write
                    // subscription get filled. posItem counts the filled slots, and the array is cut
                    // to them.
                    Opc.Da.ItemValue[] writes = new Opc.Da.ItemValue[changedValues.Keys.Count];
                    int posItem = 0;
                    if (m_WriteSubscription != null)
                    foreach(string itemName in changedValues.Keys)
                    {
                        foreach (Opc.Da.Item item in m_WriteSubscription.Items)
                        {
                            if (item.ItemName == itemName)
                            {
                                writes[posItem] = new Opc.Da.ItemValue();
                                writes[posItem].ItemName = item.ItemName;
                                writes[posItem].ItemPath = item.ItemPath;
                                writes[posItem].ClientHandle = item.ClientHandle;
                                writes[posItem].ServerHandle = item.ServerHandle;
                                writes[posItem].Value = Opc.Convert.Clone(changedValues[itemName]);
                                posItem++;
                                break;
                            }
                        }
                    }
                    Array.Resize(ref writes, posItem);
                    if ((writes != null) && (writes.Length > 0) && (posItem > 0))
                    {
                        if (m_WriteSubscription != null)
                        {
                            // The write runs asynchronously with a new handle that OnWriteComplete
                            // checks; the results returned here are the ones shown by
                            // DisplayWriteResult in this pass.
                            results = m_WriteSubscription.Write(writes, ++m_WriteHandle, new Opc.Da.WriteCompleteEventHandler(OnWriteComplete), out m_WriteRequest);                            
                        }
                        else
                        {
                            if (m_server != null)
                            {
                                results = m_server.Write(writes);
                            }
                        }
                        lastwriteTimePN.Text = writes.Length.ToString() + " Items Written: " + DateTime.Now.ToString();
                        // The send time of each written target is recorded for OnWriteDataChange,
                        // which then ignores older server values of array targets.
                        for (int i = 0; i < writes.Length; i++)
                        {
                            string itemN = writes[i].ItemName;
                            this.m_TimestampSending[itemN] = DateTime.Now;
                        }
                    }
                    else
                    {
                        lastwriteTimePN.Text = "0 Items Written: " + DateTime.Now.ToString();
                    }
                }
                catch (Exception exc)
                {
                    iCountErrors++;
                    string temp;
                    if (exc.Message.Length > 100)
                    {
                        temp = exc.Message.Substring(0, 100);
                    }
                    else
                    {
                        temp = exc.Message;
                    }
                    errorMsgPN.Text = temp;
                }
                // The error panel is cleared only when neither parsing nor writing raised an
                // exception in this call.
                if (iCountErrors == 0)
                {
                    errorMsgPN.Text = "";
                }
                return results;
            }
        }

        /// <summary>
        /// Shows the latest write results in the rows whose function text in column 7 names the
        /// target in single quotes: a result for Target1 fills columns 8 and 9 of every row whose
        /// function text contains 'Target1'. Does nothing when there are no results.
        /// </summary>
        private void DisplayWriteResult()
        {
            if (m_results == null || m_results.Length < 1)
                return;

            foreach (Opc.ItemIdentifier result1 in m_results)
            {

                // m_results is declared with the base type; entries are handled as
                // IdentifiedResult for their result code and diagnostic info.
                Opc.IdentifiedResult result = (Opc.IdentifiedResult)result1;

                {
                    if (result.ClientHandle != null)
                    {
                        for (int i = 1; i < C1FG.Rows.Count; i++)
                        {
                            string temp = (string)this.C1FG[i, 7];
                            if (temp != null && temp.IndexOf("'" + result.ItemName + "'") != -1)
                            {
                                this.C1FG[i, 8] = GetErrorText(result.ResultID);
                                if (result.DiagnosticInfo != null)
                                {
                                    this.C1FG[i, 9] = result.DiagnosticInfo;
                                }
                                else
                                {
                                    this.C1FG[i, 9] = "";
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the code's own text for S_OK. For other codes it asks the server in the
        /// subscription's locale, or in m_CultureString when there is no subscription or its locale
        /// is empty. It falls back to the code's own text when the server gives none, and to an
        /// empty string when the lookup throws.
        /// </summary>
        private string GetErrorText(ResultID resultID)
        {
            if (resultID != Opc.ResultID.S_OK)
            {
                string temp = null;
                try
                {
                    Subscription subscription = m_subscription;

                    // determine the locale to use.
                    string locale = (subscription != null && subscription.Locale != "") ? subscription.Locale : m_CultureString;
                    // fetch the error text.
                    temp = m_server.GetErrorText(locale, resultID);

                    // use the hex code if no text available.
                    if (temp == null || temp.Trim().Length < 1)
                    {
                        temp = resultID.ToString();
                    }
                }
                catch
                {
                    temp = null;
                }
                if (temp == null)
                {
                    return "";
                }
                return temp;
            }

            return resultID.ToString();
        }

        /// <summary>
        /// Polling tick for sync and async mode. The timer is off while the tick runs and back on
        /// at the end, so the next interval counts from the end of this read.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            timer1.Enabled = false;
            if(ReadMode == 1)
            {
                DoRead(timer1.Interval);
            }
            else
            {
                // In async mode a new read starts only when the previous one has completed.
                if(m_request == null)
			    {
				    try
				    {
				        m_subscription.Read(m_items, ++m_handle, new ReadCompleteEventHandler(OnReadComplete), out m_request);
				    }
				    catch(Exception exc)
				    {
				        // A read that cannot start (e.g. the connection is lost) is shown as DoRead
				        // shows a failed read, and the timer runs on so the next tick tries again.
				        errorMsgPN.Text = exc.Message.Length > 100 ? exc.Message.Substring(0, 100) : exc.Message;
				    }
			    }

            }
            timer1.Enabled = true;
        }

        /// <summary>
        /// Anzeige einer Sicherheitsabfrage. Die Nachricht und die Titelleiste werden ueber die MSIResource geholt.
        /// </summary>
        /// <param name="szResourceString">String, der in der Resource-Datei ausgetauscht wird</param>
        /// <returns>DialogResult der MessageBox-Funktion</returns>
        private DialogResult SicherheitsAbfrage(string szResourceString)
        {
            // define message boxe caption
            string szCaption = res.GetString(szResourceString);
            // The caption comes from the given resource key and the header from a fixed one; the
            // user answers Yes or No.
            string szHeader = res.GetString("MSG_SECUREINFO");
            DialogResult result = MessageBox.Show(szCaption, szHeader, MessageBoxButtons.YesNo,MessageBoxIcon.Question);
            return(result);
        }

        private void TableDia_Resize(object sender, System.EventArgs e)
        {            
        }

        /// <summary>
        /// Creates the write subscription with the given name and rate and adds every target named
        /// by a parsable function once, since targets are collected as table keys. It uses m_server
        /// and m_MsiFunctions, so both overloads call it after setting them. Array targets get a
        /// null cache entry so their first use reads the current array from the server. The
        /// DataChanged handler and items are only added when there is at least one target. Errors
        /// are swallowed, leaving m_WriteSubscription possibly null.
        /// </summary>
        private void CreateWriteSubscription(int refreshIntv, string szName)
        {
            Hashtable writeItems = new Hashtable();
            int pos = 0;
            try
            {
                foreach (string szItem in m_MsiFunctions.Keys)
                {
                    PELRAVELFunction mFunc = new PELRAVELFunction();
                    object write_value = null;
                    object obj = m_MsiFunctions[szItem];
                    if(obj != null && obj.GetType() == typeof(System.String))
                    {
                        string szFunction = (string)obj;
                        ushort rc = mFunc.ParseExpression(szFunction, ref write_value);
                        if (rc == 1)
                        {
                            if (write_value.GetType() == typeof(WRITEVALUESTRUCT))
                            {
                                string szItemName = ((WRITEVALUESTRUCT)write_value).szItemName;
                                int nArrayIndex = ((WRITEVALUESTRUCT)write_value).nArrayIndex;
                                if (nArrayIndex > 0)
                                {
                                    this.m_FunctionArrayItems[szItemName] = null;
                                }
                                writeItems[szItemName] = pos++;
                            }
                        }
                    }
                }

                Opc.Da.SubscriptionState subscriptionState = new Opc.Da.SubscriptionState();
                subscriptionState.Name = szName;
                // Each subscription and each item gets a new GUID string as client handle.
                subscriptionState.ClientHandle = Guid.NewGuid().ToString();
                subscriptionState.Active = true;
                subscriptionState.UpdateRate = refreshIntv;

                m_WriteSubscription = (Opc.Da.Subscription)m_server.CreateSubscription(subscriptionState);

                if (m_WriteSubscription != null)
                {
                    if (writeItems.Keys.Count > 0)
                    {
                        m_WriteSubscription.DataChanged += new Opc.Da.DataChangedEventHandler(OnWriteDataChange);
                        Opc.Da.Item[] items = new Opc.Da.Item[writeItems.Keys.Count];
                        int k=0;
                        foreach (string szItem in writeItems.Keys)
                        {
                            items[k] = new Opc.Da.Item();
                            items[k].ItemName = szItem;
                            items[k].ItemPath = "";
                            items[k].ClientHandle = Guid.NewGuid().ToString();
                            k++;
                        }
                        if (k > 0)
                        {
                            this.m_WriteSubscription.AddItems(items);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the results of the latest async write on the UI thread, stores them in m_results
        /// and clears the pending request.
        /// </summary>
        private void OnWriteComplete(object clientHandle, Opc.IdentifiedResult[] results)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Opc.Da.WriteCompleteEventHandler(OnWriteComplete), new object[] { clientHandle, results });
                return;
            }
            // Completions of older writes are ignored.
            if (m_WriteHandle.Equals(clientHandle))
            {
                m_WriteRequest = null;
                m_results = results;
            }
        }

        /// <summary>
        /// Keeps the array cache in step with the server. Only targets held in m_FunctionArrayItems
        /// are considered, and a value is accepted only when it carries a timestamp later than the
        /// local time of the last write to that target; a target never written is not updated. This
        /// keeps a server value from before the last send from replacing elements set since.
        /// </summary>
        private void OnWriteDataChange(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DataChangedEventHandler(OnWriteDataChange), new object[] { subscriptionHandle, requestHandle, values });
                return;
            }
            try
            {
                if (m_WriteSubscription == null)
                {
                    return;
                }
                if (values == null || values.Length == 0)
                {
                    return;
                }
                foreach (ItemValueResult result in values)
                {
                    string szItem = result.ItemName;
                    if (m_FunctionArrayItems.Contains(szItem))
                    {
                        if ((result.TimestampSpecified ) && (m_TimestampSending.Contains(szItem)) && (m_TimestampSending[szItem].GetType() == typeof(DateTime)))
                        {
                            if (result.Timestamp.CompareTo(m_TimestampSending[szItem]) > 0)
                            {
                                m_FunctionArrayItems[szItem] = Opc.Convert.Clone(result.Value);
                            }
                        }
                    }
                }
                this.C1FG.AutoSizeCols();

            }
            catch (Exception exc)
            {
                string temp;
                if (exc.Message.Length > 100)
                {
                    temp = exc.Message.Substring(0, 100);
                }
                else
                {
                    temp = exc.Message;
                }
                errorMsgPN.Text = temp;
            }
        }

        /// <summary>
        /// After the 30 second start delay, this does one full read with a 2000 ms value and then
        /// turns itself off. Callback mode sets this timer to enabled.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            // Ticks inside the start delay return with the timer still running, so it checks again
            // every second.
            DateTime NowTime = DateTime.Now;
            TimeSpan toTime = new TimeSpan(0);
            toTime = NowTime.Subtract(this.InitTime);
            if (toTime.TotalSeconds < 30.0)
            {
                return;
            }
            timer2.Enabled = false;
            DoRead(2000);
            
        }

        /// <summary>
        /// Without bDoClose: Windows shutdown and Task Manager close the form without asking, a
        /// close caused by the MDI parent closing is cancelled for this form, and other reasons ask
        /// the user. No cancels the close, and Yes disposes the form, which cancels both
        /// subscriptions.
        /// </summary>
        private void TableDia_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!bDoClose)
            {
                if ((e.CloseReason == CloseReason.WindowsShutDown) ||
                    (e.CloseReason == CloseReason.TaskManagerClosing))
                {
                    return;
                }
                else if (e.CloseReason == CloseReason.MdiFormClosing)
                {
                    e.Cancel = true; 
                    return;
                }
                if (SicherheitsAbfrage("MSG_EXITFUNCTION") == System.Windows.Forms.DialogResult.No)
                {
                    e.Cancel = true;
                }
                else
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Same delayed one-shot read as timer2, with a 1000 ms value.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            DateTime NowTime = DateTime.Now;
            TimeSpan toTime = new TimeSpan(0);
            toTime = NowTime.Subtract(this.InitTime);
            if (toTime.TotalSeconds < 30.0)
            {
                return;
            }
            timer3.Enabled = false;
            DoRead(1000);

        }
        #endregion
    }
}
