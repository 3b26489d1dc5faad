/*
 * Lets a user pick an OPC DA server, browse its address space into a tree, then watch and write
 * chosen item values in a grid. Show runs OnNew to connect, Browse to fill the tree recursively
 * with BrowseElement-tagged nodes, and NodeHasItems to prune itemless branches before opening
 * modally. A double-click collects item identifiers and their properties into two index-aligned
 * lists, from which MakeViewerTable subscribes and InitDiagram builds grid rows keyed by full item
 * name. Data changes update rows on the UI thread, edits are parsed and written back, and a timer
 * rebuilds the table once the subscription is gone.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Opc;
using Opc.Da;
using System.Net;
using TordeVel;
using System.Runtime;
using C1.Win.C1FlexGrid;
using Microsoft.Win32;
using System.Threading;


namespace GardeRen
{	
	/// <summary>
	/// Modal viewer form; the OPC server connection, the current subscription and the grid rows all
	/// live here and are rebuilt together whenever the item selection changes.
	/// </summary>
	internal class Viewer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Level passed to DebugInfo.AddMessageToLogFile for every logged exception and failed read
		/// or write.
		/// </summary>
		private const Int16 TRACE_ERROR = 1;

		private PELRAVELResources   m_Res;
		private MSICONFIGSTRUCT     m_ConfigData;
		/// <summary>
		/// Subscription behind the grid rows; it is cancelled and replaced by each MakeViewerTable
		/// call and cancelled on close. When it is null, the timer treats the table as
		/// disconnected.
		/// </summary>
		private Subscription        m_Subscription;
		/// <summary>
		/// Set when a NumericUpDown editor changes a value and cleared on the next ChangeEdit
		/// event.
		/// </summary>
		private bool bUpDown;
		/// <summary>
		/// One-shot flag: when a value has already been written by the up-down or combo handler,
		/// the following ValidateEdit returns early instead of writing it a second time.
		/// </summary>
		private bool				bDontValidate;
		/// <summary>
		/// Set when a data-change callback arrives with no values, and cleared again by the timer
		/// tick.
		/// </summary>
		private bool				m_bDoRead;
        private string              m_CultureString = "de";

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TreeView itemTV;
		internal C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		private System.Windows.Forms.Timer CheckTimer;
		private System.ComponentModel.IContainer components;
		private Opc.Da.Server m_server = null;
		private BrowseFilters m_filters = null;
		private System.Net.WebProxy m_proxy = null;

        /// <summary>
        /// Item identifiers chosen by the last double-click. Entry i always pairs with entry i of
        /// m_Properties, because PickNode adds to both lists together.
        /// </summary>
        private ArrayList m_selItemsGroup1 = new ArrayList();
        /// <summary>
        /// ItemProperty arrays, one per selected item, in the order of the PropertyIDs requested in
        /// Show: description, units, access rights, scan rate, data type, low EU, high EU.
        /// </summary>
        private ArrayList m_Properties = new ArrayList();
        /// <summary>
        /// Single-slot array whose only entry is m_selItemsGroup1 after a double-click; it is the
        /// form the subscription helpers take.
        /// </summary>
        private ArrayList[] m_selItems = new ArrayList[1];
        private NumericUpDown NumUpDown = new NumericUpDown();

		
		//-----------------------------------------------------------
		internal Viewer(MSICONFIGSTRUCT ConfigData, PELRAVELResources Res, string szCultureString)
		{
            // The culture string is stored before anything else, because OnNew later passes it to
            // the server selection dialog.
            m_CultureString = szCultureString;
			m_Res = Res;
			m_ConfigData = ConfigData;
			
			// InitializeComponent must run first: it creates C1FG, which ResetGridContent writes
			// its header into.
			InitializeComponent();
			m_Res.ChangeTextInForm(this);
			ResetGridContent();
		}
//-----------------------------------------------------------
		internal void Show(string szCulture)
		{
			try
			{
				// OnNew leaves m_server null when the user cancels or the connection fails, so the
				// null check below is the only guard before browsing.
				OnNew();
				if (m_server == null)
				{
					MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"), m_Res.GetString("MSG_INFO") , MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// Browsing the whole address space can take a while; the finally block restores
				// the cursor even when an exception escapes.
				this.Cursor = Cursors.WaitCursor;

				MSIResources res = new MSIResources(szCulture);
				res.ChangeTextInForm(this);
	
				// Only these seven properties are requested, with values. Later code reads them by
				// position (0 description through 6 high EU), so the list order must not change.
				m_filters = new BrowseFilters();
				m_filters.ReturnAllProperties = false;
				m_filters.ReturnPropertyValues = true;
				m_filters.PropertyIDs = new PropertyID[]{
					Opc.Da.Property.DESCRIPTION,
					Opc.Da.Property.ENGINEERINGUINTS,
					Opc.Da.Property.ACCESSRIGHTS,
					Opc.Da.Property.SCANRATE,
					Opc.Da.Property.DATATYPE,
					Opc.Da.Property.LOWEU,
					Opc.Da.Property.HIGHEU
				};

				//Clear the tree
				itemTV.Nodes.Clear();
					
				//Add the root node
				itemTV.Nodes.Add(m_server.Name);
					
				// The root node has no Tag, so Browse passes a null ItemIdentifier and the server
				// returns its top level.
				TreeNode root = itemTV.Nodes[0];
					
				//Browse the rest of the tree.
				Browse(root);

				// Walks backwards so that removing a child does not shift the indices still to be
				// visited; NodeHasItems prunes deeper empty branches itself.
				for(int i=root.Nodes.Count-1; i>=0; i--)
				{
					if(!NodeHasItems(root.Nodes[i]))
					{
						root.Nodes[i].Remove();
					}
				}

				this.Cursor = Cursors.Default;
				// Runs modally; Show returns only after the form closes, and by then
				// Viewer_FormClosing has cancelled the subscription and disconnected.
				ShowDialog();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		//-----------------------------------------------------------
		private void OnNew()
		{
			// Every exception from the dialog or the connect is swallowed here, so a failure shows
			// up only as m_server staying null.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				SelectServerDlg dialog = new SelectServerDlg(m_CultureString);
				// Returns null when no server is chosen; in that case Connect is skipped and
				// m_server keeps its old value.
				Opc.Server server = dialog.ShowDialog(Opc.Specification.COM_DA_30);

				if (server != null)
				{
					Connect(server);
				}
				if (m_server != null)
				{
					bool bConnected = m_server.IsConnected;
				}
			}
			catch (Exception)
			{
			}
			this.Cursor = Cursors.Default;
		}

		//-----------------------------------------------------------
		private void Connect(Opc.Server server)
		{
			// disconnect from previous server.
			Disconnect();

			// The previous connection is released first, so only one server is ever held in
			// m_server.
			m_server = (Opc.Da.Server)server;
			
			// conect to the new server.
			Connect();
		}

		//-----------------------------------------------------------
		private bool Connect()
		{
			try
			{
				// connect to the server.
				System.Net.NetworkCredential credentials = null;
				// The credentials are null and m_proxy is null unless set elsewhere; both go
				// unchanged into ConnectData.
				m_server.Connect(new Opc.ConnectData(credentials, m_proxy));

				// set result filters.
				m_server.SetResultFilters((int)Opc.Da.ResultFilter.All);

				// Once shutdown is announced, server_ServerShutdown shows a message and
				// disconnects.
				m_server.ServerShutdown += new ServerShutdownEventHandler(server_ServerShutdown);

				BrowseFilters filters = new BrowseFilters();

				filters.ReturnAllProperties    = false;
				filters.ReturnPropertyValues   = false;
			}
			catch(Exception excep)
			{
				MESSAGE.Exception(excep.Message);
				// Clearing the field on failure is how callers learn that the connect failed; Show
				// checks for null.
				m_server = null;
				return false;
			}
			return true;
		}

		//-----------------------------------------------------------
		private void server_ServerShutdown (string reason)
		{
			// The server name is read before Disconnect, which nulls m_server; swapping these two
			// lines would break the message.
			MessageBox.Show(m_server.Name + m_Res.GetString("SERVER_SHUTDOWN") + "\n" + reason, m_Res.GetString("INFO"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			Disconnect();
		}

		//-----------------------------------------------------------
		private void Disconnect()
		{
			// Calling this again when no server is held does nothing.
			if (m_server != null)
			{
				try
				{
					m_server.Disconnect();
				}
				catch
				{
					// ignore disposing errors.
				}

				// Dispose runs whether or not Disconnect threw, and the field is then nulled so
				// later checks treat the viewer as not connected.
				m_server.Dispose();
				m_server = null;
			}
		}
		
		//-----------------------------------------------------------
		private void Browse(TreeNode node)
		{
			// Errors are caught per call. A failed sub-branch shows one message box and stops only
			// that branch, because the recursive Browse calls each have their own try.
			try
			{
				BrowseElement element = null;
				ItemIdentifier itemID = null;
	// let's browse the branch.
				
				if ((node.Tag != null) && (node.Tag.GetType() == typeof(BrowseElement)))
				{
					// Nodes carrying a BrowseElement are browsed by their path and name; any other
					// node, such as the root, browses from the top.
					element = (BrowseElement)node.Tag;
						
					itemID = new ItemIdentifier (element.ItemPath, element.ItemName);
				}
	
				// clear any old children.
				node.Nodes.Clear();
	
				// start the browse.
				BrowsePosition position = null;
	
				// Only the first batch is read; the returned continuation position is never used,
				// so a server that pages its results shows only the first page.
				BrowseElement[] list=m_server.Browse(
				itemID,
				m_filters,
				out position);
	
				if (list!=null)
				{
					TreeNode newNode = new TreeNode();

					foreach(BrowseElement child in list)
					{
						// AddBrowseElement adds a placeholder child for branches. The recursive
						// Browse below clears it at once, so the whole tree is loaded eagerly.
						newNode = AddBrowseElement(node, child);
			
						if (child.HasChildren)
						{
							Browse(newNode);
						}
					}
				}
			}
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V2) Exception: " + excep.Message);
				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		//-----------------------------------------------------------
		internal void Initialize(Opc.Da.Server server)
		{
			// With a null server the form is not shown at all.
			if (server == null)
			{
				MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"), m_Res.GetString("MSG_INFO") , MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			m_server = server;
			BrowseFilters filters = new BrowseFilters();
			filters.ReturnAllProperties = true;
			filters.ReturnPropertyValues = true;

			// Shows the form modelessly with an empty tree; nothing here browses the new server.
			this.Show();
			itemTV.Nodes.Clear();
		}


		//-----------------------------------------------------------
		private void itemTV_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
            TreeNode node = itemTV.SelectedNode;
            PickCheckPopUpMenu(node);
		}

		//-----------------------------------------------------------
		private void itemTV_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			TreeNode node = e.Node;
			
			// An empty-text first child is the placeholder from AddBrowseElement. Finding it means
			// this branch has not been browsed yet, so it is fetched now.
			if (IsBrowseElementNode(node))
			{
				if ((node.Nodes.Count >= 1) && (node.Nodes[0].Text == ""))
				{			
					// let the server return the children for this node.
					Browse(node);
				}
			}
		}

        private void itemTV_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on a branch picks each of its children, recursing into sub-branches;
            // a double-click on a leaf picks just that node.
            TreeNode node = itemTV.SelectedNode;
            if (node != null)
            {
                // Both lists are cleared together to keep them index-aligned for ValidateInput.
                m_selItemsGroup1.Clear();
                m_Properties.Clear();
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    foreach (TreeNode nd in node.Nodes)
                    {
                        PickNode(nd);
                    }
                }
                else
                {
                    PickNode(node);
                }
                m_selItems[0] = m_selItemsGroup1;
                // MakeViewerTable replaces any earlier subscription and grid contents with the new
                // selection.
                MakeViewerTable(m_selItems);
                if (m_Subscription != null)
                {
                    // The timer is set to tick at the subscription's update rate, so the
                    // connection check runs about once per update cycle.
                    CheckTimer.Interval = m_Subscription.State.UpdateRate;
                    CheckTimer.Enabled = true;
                }
                else
                {
                    CheckTimer.Enabled = false;
                }
            }
        }

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		//-----------------------------------------------------------
		private bool IsBrowseElementNode(TreeNode node)
		{
			// The placeholder children and the root carry no Tag, so they count as non-browse
			// nodes.
			if (node == null || node.Tag == null)
			{
				return false;
			}

			return node.Tag.GetType() == typeof(BrowseElement);
		}

		//-----------------------------------------------------------
		private TreeNode AddBrowseElement(TreeNode parent, BrowseElement element)
		{
			// create a new node to display.
			TreeNode node = new TreeNode(element.Name);

			// The BrowseElement kept in Tag is what every later handler reads back: item path and
			// name, IsItem, and properties.
			node.Tag      = element;

			// assume any node with children may have grandchildren.
			if (element.HasChildren)
			{
				// An empty-text placeholder makes the node show an expand sign and marks it as not
				// yet browsed; itemTV_BeforeExpand looks for it.
				node.Nodes.Add(new TreeNode());
			}

			// add node and return it.
			int index = parent.Nodes.Add(node);

			// Falls back to the parent if Add reports a negative index; normally the new child is
			// returned.
			if(index >= 0)
			{
				return parent.Nodes[index];
			}

			return parent;
		}

        //-----------------------------------------------------------
        private void PickNode(TreeNode node)
        {
            // Leaves become one identifier plus their property array; branches recurse into their
            // children. Nodes without a BrowseElement, such as placeholders, are skipped.
            if (node != null && IsBrowseElementNode(node))
            {
                BrowseElement element = (BrowseElement)node.Tag;
                if (element.IsItem)
                {
                    ItemIdentifier id = new ItemIdentifier(element.ItemPath, element.ItemName);
                    if (id != null)
                    {
                        m_selItemsGroup1.Add(id);

                        // Added right after the identifier, so m_Properties[i] always describes
                        // m_selItemsGroup1[i].
                        m_Properties.Add(element.Properties);
                    }
                }
                else
                {
                    foreach (TreeNode childNode in node.Nodes)
                    {
                        PickNode(childNode);
                    }
                }
            }
        }

		//-----------------------------------------------------------
		private bool NodeHasItems(TreeNode node)
		{
			// Returns true when the node is an item or has an item somewhere beneath it, and
			// removes itemless child branches along the way. For example, a folder holding only
			// empty folders returns false and loses those folders.
			bool bHasItems = false;

			if (node != null)
			{
				if (IsBrowseElementNode(node))
				{
					BrowseElement element = (BrowseElement)node.Tag;
					if (element.IsItem)
					{
						ItemIdentifier id = new ItemIdentifier (element.ItemPath, element.ItemName);
						if (id != null)
						{
							return true;
						}
					}
					else
					{
						// Iterates backwards so that Remove does not skip the next sibling.
						for(int i=node.Nodes.Count-1; i>=0; i--)
						{
							if(!NodeHasItems(node.Nodes[i]))
							{
								node.Nodes[i].Remove();
							}
							else
							{
								bHasItems = true;
							}
						}
						return bHasItems;
					}

				}
				else
				{
					// Placeholders and other untagged nodes never count as items.
					return false;
				}
			}
			return false;

		}

		//-----------------------------------------------------------
		private void PickCheckPopUpMenu(TreeNode node)
		{
			if (node != null)
			{
				// Checks the first child when the node has real (non-placeholder) children;
				// otherwise checks the node itself when it is a leaf.
				if ((node.Nodes.Count >= 1) && (node.Nodes[0].Text != ""))
				{
					if (IsBrowseElementNode(node.Nodes[0]))
					{
						BrowseElement element = (BrowseElement) node.Nodes[0].Tag;
					}
				}
				else if ((node.Nodes.Count < 1) && IsBrowseElementNode(node))
				{
					BrowseElement element = (BrowseElement)node.Tag;
				}
			}

		}

		//-----------------------------------------------------------
		private void MakeViewerTable(ArrayList[] SelectedItems)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

                #region Valid Elements ?
				// An early return here still runs the finally block, which restores the cursor.
				if (SelectedItems == null || SelectedItems.Length < 1)
				{
					return;
				}
                #endregion 

                #region Determine Itmmer Cycle Time
                // Uses the smallest positive scan rate (property 3) among the selected items,
                // capped at 5000 ms. For example, rates 1000, 250 and 0 give 250; if none is
                // positive or the smallest is 8000, it becomes 5000.
                Int32 rate = Int32.MaxValue;
                foreach (ItemProperty[] properties in this.m_Properties)
                {
                    if (properties.Length >= 4)
                    {
                        Int32 tmpr = System.Convert.ToInt32(properties[3].Value);
                        if (tmpr > 0 && tmpr < rate)
                        {
                            rate = tmpr;
                        }
                    }
                }
                if (rate == Int32.MaxValue || rate > 5000)
                {
                    rate = 5000;
                }
                #endregion 

                #region delete old subscription
                //delete old subscription
                if (m_Subscription != null && m_Subscription.Server != null)
                {
                    // The old subscription must be cancelled before a new one is created, or the
                    // server would keep sending updates to a subscription whose grid rows are
                    // gone.
                    m_Subscription.Server.CancelSubscription(m_Subscription);
                    m_Subscription = null;
                }
                this.C1FG.Clear();
                #endregion

				//Createsubscription
                m_Subscription = OPCUTILS.CreateSubscription(this.m_server, rate, SelectedItems, false, null);

                #region Create Subscription
                if (m_Subscription != null)
				{
					// Passes m_selItems, not the SelectedItems argument; the two are the same
					// array on every call shown.
					ItemResult[] result = OPCUTILS.AddItemsToSubscription(m_Subscription, this.m_selItems);
                    #region 			    // check for errors.
                    // Failed items are logged and shown one message box each, but building
                    // continues with whatever the server accepted.
                    for (int ii = 0; ii < result.Length; ii++)
					{
						if (result[ii].ResultID != ResultID.S_OK)
						{
							string msg = result[ii].ItemName +
								" : " + OPCUTILS.GetErrorText(result[ii].ResultID, m_Subscription);
							DebugInfo.AddMessageToLogFile(TRACE_ERROR, msg);
							MessageBox.Show(msg, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
                    #endregion

                    #region                     // add the items.
                    // The handler is attached only after InitDiagram has built the rows, because
                    // CheckValuesForDisplaying looks rows up by name.
                    if (this.m_Subscription.Items != null && this.m_Subscription.Items.Length > 0)
					{
                        this.InitDiagram();

                        this.m_Subscription.DataChanged += new DataChangedEventHandler(this.OnDataChanged);
					}
					else
					{
                        // With no accepted items, the subscription is cancelled but m_Subscription
                        // still refers to it.
                        this.m_server.CancelSubscription(this.m_Subscription);
					}
                    #endregion
                }
                #endregion

            }
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V1) Exception: " + excep.Message);
				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

        private void ResetGridContent()
        {
            // Column layout used everywhere: 0 name, 1 value, 2 type, 3 quality, 4 timestamp, 5
            // access rights, 6 range, 7 description. Row 0 is the fixed header row.
            this.C1FG.Cols.Count = 8;
            this.C1FG.Rows.Count = 1;

            this.C1FG.Cols.Fixed = 0;
            this.C1FG.Rows.Fixed = 1;

            this.C1FG[0, 0] = m_Res.GetString("NAME");
            this.C1FG.Cols[0].AllowEditing = false;

            this.C1FG[0, 1] = m_Res.GetString("MEASVAL");
            // Only the value column can be edited; edits reach the server through ValidateEdit,
            // ComboCloseUp or the up-down handler.
            this.C1FG.Cols[1].AllowEditing = true;

            this.C1FG[0, 2] = m_Res.GetString("CANONIALTYPE");
            this.C1FG.Cols[2].AllowEditing = false;

            this.C1FG[0, 3] = m_Res.GetString("QUALITY");
            this.C1FG.Cols[3].AllowEditing = false;

            this.C1FG[0, 4] = m_Res.GetString("DATTIM");
            this.C1FG.Cols[4].AllowEditing = false;

            this.C1FG[0, 5] = m_Res.GetString("ACCESSRIGHTS");
            this.C1FG.Cols[5].AllowEditing = false;

            this.C1FG[0, 6] = m_Res.GetString("RANGE");
            this.C1FG.Cols[6].AllowEditing = false;

            this.C1FG[0, 7] = m_Res.GetString("DESCR");
            this.C1FG.Cols[7].AllowEditing = false;
        }

		//-----------------------------------------------------------
		private void InitDiagram()
		{
			if (m_Subscription == null)
			{
				return;
			}

			try
			{	
				// nRow ends as the last item row added; nIndex is the position of the last '/' in
				// the current item name, or -1 if there is none.
				int nRow = 0;
				int nIndex = -1;

                // Resets the grid to the header row only, so the rows below are rebuilt from
                // scratch on each call.
                ResetGridContent();

				this.C1FG.AllowEditing = true;
				this.C1FG.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.ColumnFocus;

				CellStyle cs = this.C1FG.Styles.Normal;
				// MakeNode applies this style to tree node rows.
				cs = this.C1FG.Styles.Add("SourceNode");
				cs.BackColor = Color.LightGray;
				cs.Font = new Font(C1FG.Font, FontStyle.Bold);
				// Column 0 holds the tree, so node rows made by MakeNode show as collapsible
				// levels above their item rows.
				this.C1FG.Tree.Column = 0;
                this.C1FG.Tree.Style = TreeStyleFlags.Complete;

                // The AllowMerging property lets us combine the column with the tree
                this.C1FG.AllowMerging = AllowMergingEnum.Nodes;

				//---bool
				cs = this.C1FG.Styles.Add("BOOL");
				cs.ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;
				//---notwrite
				cs = this.C1FG.Styles.Add("NOTWRITE");
				cs.BackColor = Color.LightYellow;
				this.C1FG.Col = 0;

				// Starts as a one-element array holding null, so the first item's first segment
				// never matches and opens a new branch.
				String[] szNodeOld = {null};
				for ( int ij = 0; ij < m_Subscription.Items.Length ; ij++)
				{
					string szName = ((ItemIdentifier)m_Subscription.Items[ij]).ItemName;

					// Every segment before the last becomes a node row at its depth, but only when
					// it or a segment above it differs from the previous item's. For example,
					// "A/B/x" then "A/C/y" adds node A at level 0 and B at level 1, then only C at
					// level 1.
					String[] szNode = szName.Split('/');
          
					int jj = 0;
					bool bNewBranch = false;
					foreach(string szStr in szNode) 
					{
						if (jj < szNode.Length - 1)
						{
							if (bNewBranch || jj >= szNodeOld.Length)
							{
								MakeNode(szStr, jj);
								bNewBranch = true;
							}
							else
							{
								if (szStr != szNodeOld[jj])
								{
									MakeNode(szStr, jj);
									bNewBranch = true;
								}
							}
						}
						jj++;
					}
					
					szNodeOld = szNode;

					// Add the row for the item
					this.C1FG.Rows.Add();
					nRow = this.C1FG.Rows.Count - 1;
					// UserData holds the full item name and is the key later used to find this row
					// for updates, writes and validation; the visible cell shows only the part
					// after the last '/'.
					this.C1FG.Rows[nRow].UserData = ((ItemIdentifier)m_Subscription.Items[ij]).ItemName;
					nIndex = ((ItemIdentifier)m_Subscription.Items[ij]).ItemName.LastIndexOf("/");
					if (nIndex != -1)
					{
						this.C1FG[nRow, 0] = ((ItemIdentifier)m_Subscription.Items[ij]).ItemName.Substring(nIndex + 1);
					}
					else
					{
						this.C1FG[nRow, 0] = ((ItemIdentifier)m_Subscription.Items[ij]).ItemName;
					}
				}
				
				// Property rows are filled only when every subscribed item has a property array.
				// With one or more items rejected, the counts differ and columns 2 and 5 to 7 stay
				// empty.
				if (m_Properties.Count > 0 && m_Properties.Count == m_Subscription.Items.Length)
				{
					int nItem = 0;
					accessRights nRights = accessRights.readWritable;
					foreach(ItemProperty[] Properties in m_Properties)
					{
						// Searches all rows by name, because node rows sit between item rows and
						// item index no longer equals row index.
						for ( int ij = 1 ; ij < this.C1FG.Rows.Count ; ij++)
						{
							string Name = (string)this.C1FG.Rows[ij].UserData;
							if (Name != null && Name == ((ItemIdentifier)m_Subscription.Items[nItem]).ItemName)
							{
								this.C1FG[ij, 7] = Properties[0].Value;
								if (Properties[2].Value != null)
								{
									// A null access-rights value is shown as readable.
									nRights = (accessRights)Properties[2].Value;
									this.C1FG[ij, 5] = nRights.ToString();
								}
								else
								{
                                    this.C1FG[ij, 5] = accessRights.readable.ToString();
								}
								
								Type type;
								// Arrays of four or fewer entries carry no data type, and float is
								// assumed.
								if (Properties.Length <= 4)
								{
									type = typeof(float);
								}
								else
								{
									type = (Type)Properties[4].Value;
								}
                                
                                this.C1FG[ij, 2] = CANONIALTYPE.GetTypeString(CANONIALTYPE.GetTypeNo(type));

								string szLow = "";
								string szHigh = "";

								if (Properties[5].Value != null)
								{
									szLow = Properties[5].Value.ToString();
								}

								if (Properties[6].Value != null)
								{
									szHigh = Properties[6].Value.ToString();
								}
                                // A missing bound shows as empty, e.g. low 0 and no high gives "0
                                // ... ".
                                this.C1FG[ij, 6] = szLow + " ... " + szHigh;
							}
						}
						nItem++;
					}
				}

                #region Style - Definitionen
                // These row styles are chosen by CheckValuesForDisplaying from the quality limit
                // bits, with ERROR for failed reads.
                cs = this.C1FG.Styles.Add("Standard");
				cs.BackColor = Color.White;
				cs = this.C1FG.Styles.Add("HiHi");
				cs.BackColor = Color.Red;
				cs = this.C1FG.Styles.Add("Hi");
				cs.BackColor = Color.OrangeRed;
				cs = this.C1FG.Styles.Add("Lo");
				cs.BackColor = Color.LightBlue;
				cs = this.C1FG.Styles.Add("LoLo");
				cs.BackColor = Color.Blue;
				cs = this.C1FG.Styles.Add("ERROR");
				cs.BackColor = Color.DarkGray;
                #endregion Style - Definitionen

                #region Column-Width
                this.C1FG.AutoSizeCols();
                #endregion Column-Width
            }
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V3) Exception: " + excep.Message);
				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		//-----------------------------------------------------------
		private void num_ValueChanged(object sender, System.EventArgs e)
		{
			// Acts only when exactly one cell below the header is selected and its editor is a
			// NumericUpDown; the value is written to the server at once.
			int nRow = this.C1FG.Selection.r1;
			int nCol = this.C1FG.Selection.c1;
			bUpDown = true;
			// Suppresses the next ValidateEdit, since the value has already been written here.
			bDontValidate = true;
			
			if(nRow == this.C1FG.Selection.r2 &&
				nCol == this.C1FG.Selection.c2 &&
				nRow > 0 && nRow < this.C1FG.Rows.Count)
			{
				CellStyle style = this.C1FG.GetCellStyle(nRow, nCol);
				if (style.Editor.GetType() != typeof(NumericUpDown))
				{
					return;
				}
				NumericUpDown block = (NumericUpDown)style.Editor;
				object objValue = block.Value;
				WriteItemValue(nRow, nCol, objValue);	
			}
		}

		//-----------------------------------------------------------
		private void MakeNode(String szNode, int level)
		{
			// The new row goes at the end; the level sets its depth in the column-0 tree.
			int nRow = this.C1FG.Rows.Count;
			int nCol = 0;

			this.C1FG.Rows.Add();
			this.C1FG[nRow, nCol] = szNode;
			this.C1FG.Rows[nRow].IsNode = true;
			this.C1FG.Rows[nRow].Node.Level = level;
			this.C1FG.SetCellStyle(nRow, nCol, this.C1FG.Styles["SourceNode"]);
			this.C1FG.Rows[nRow].Visible = true;
		}

		//-----------------------------------------------------------
		private void OnDataChanged(
			object subscriptionHandle,
			object requestHandle,
			ItemValueResult[] values)
		{
			// Callbacks arrive on a non-UI thread, so the call is re-posted to the form's thread
			// with the same arguments and this copy returns.
			if (this.InvokeRequired)
			{
				DataChangedEventHandler callback = new DataChangedEventHandler(OnDataChanged);
				this.BeginInvoke(callback, new object[] { subscriptionHandle, requestHandle, values });
				return;
			}
            
            try
			{
				if (m_Subscription == null)
				{
					return;
				}

				// An empty callback sets m_bDoRead and enables the timer instead of touching the
				// grid.
				if (values == null || values.Length == 0)
				{
					CheckTimer.Enabled = true;
					m_bDoRead = true;
					return;
				}

                foreach (ItemValueResult result in values)
                {
                    // Results without a client handle are skipped.
                    if (result.ClientHandle != null)
                    {
                        CheckValuesForDisplaying(result);
                    }

                }
                this.C1FG.AutoSizeCols();
				return;
				
			}
			catch(Exception excep)
			{
				// ignore any exceptions caused when the form is closed 
                // while the callback is executing.
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V4) Exception: " + excep.Message);
				return;
			}
		}

		//-----------------------------------------------------------
		private void CheckValuesForDisplaying(ItemValueResult value)
		{

			// Every row whose UserData equals the item name is updated, so an item listed twice
			// shows in both rows.
			for ( int i = 1 ; i < this.C1FG.Rows.Count ; i++)
			{
				string Name = (string)this.C1FG.Rows[i].UserData;
				if (value.ItemName == Name)
				{
					if (value.ResultID == Opc.ResultID.S_OK)
					{
                        #region Remainder
                        // Boolean values are shown as a check box in column 1; every other type is
                        // converted to text.
                        if (((Opc.Da.ItemValue)value).Value != null && ((Opc.Da.ItemValue)value).Value.GetType() == typeof(bool))
						{
							if ((bool)((Opc.Da.ItemValue)value).Value)
							{
                                this.C1FG.SetCellCheck(i, 1, CheckEnum.Checked);
                            }
							else
							{
                                this.C1FG.SetCellCheck(i, 1, CheckEnum.Unchecked);
                            }
						}
						else
						{
							// replace the old value.
                            this.C1FG[i, 1] = Opc.Convert.ToString(((Opc.Da.ItemValue)value).Value);
						}

						// replace the old quality and timestamp.
						{
							// Quality text is the quality bits, then the limit bits if nonzero,
							// then the vendor bits in hex, e.g. vendor bits 16 give ", 10". An
							// unspecified quality leaves the cell empty.
							string szStr = "";
							if (((Opc.Da.ItemValue)value).QualitySpecified)
							{					
								szStr += ((Opc.Da.ItemValue)value).Quality.QualityBits.ToString();
								Opc.Da.Quality quality = ((Opc.Da.ItemValue)value).Quality;
								if (quality.LimitBits != 0)
								{
									szStr += ", ";
									szStr += ((Opc.Da.ItemValue)value).Quality.LimitBits.ToString();
								}
								quality = ((Opc.Da.ItemValue)value).Quality;
								if (quality.VendorBits != 0)
								{
									szStr += string.Format(", {0:X}",((Opc.Da.ItemValue)value).Quality.VendorBits);
								}
							}
							this.C1FG[i, 3] = szStr;
						}
						this.C1FG[i, 4] = (((Opc.Da.ItemValue)value).TimestampSpecified)?((Opc.Da.ItemValue)value).Timestamp.ToString():"";

						// Limit high gives Hi, or HiHi when vendor bit 16 is set; limit low gives
						// Lo, or LoLo when vendor bit 32 is set; anything else gives Standard.
						switch (((Opc.Da.ItemValue)value).Quality.LimitBits)
						{
							case Opc.Da.limitBits.high:
                                if ((int)(((Opc.Da.ItemValue)value).Quality.VendorBits & 16)== 16)
								{
									this.C1FG.Rows[i].Style = this.C1FG.Styles["HiHi"];
								}
								else
								{
									this.C1FG.Rows[i].Style = this.C1FG.Styles["Hi"];
								}
								break;
							case Opc.Da.limitBits.low:
                                if ((int)(((Opc.Da.ItemValue)value).Quality.VendorBits & 32) == 32)
								{
									this.C1FG.Rows[i].Style = this.C1FG.Styles["LoLo"];
								}
								else
								{
									this.C1FG.Rows[i].Style = this.C1FG.Styles["Lo"];
								}
								break;
							default:
								this.C1FG.Rows[i].Style = this.C1FG.Styles["Standard"];
								break;
						}
						#endregion Remainder
					}
					else
					{
						// A failed read puts the error text in the timestamp column and dashes in
						// the type column, and marks the row ERROR.
						this.C1FG[i, 2] = "-----";
						this.C1FG[i, 4] = OPCUTILS.GetErrorText(value.ResultID, m_Subscription);
						this.C1FG.Rows[i].Style = this.C1FG.Styles["ERROR"];
						DebugInfo.AddMessageToLogFile(TRACE_ERROR, value.ItemName + " : " + OPCUTILS.GetErrorText(value.ResultID, m_Subscription));

					}
				}
			}

		}

		//-----------------------------------------------------------
		private void Viewer_Load(object sender, System.EventArgs e)
		{
		}

		//-----------------------------------------------------------
		private void C1FG_ChangeEdit(object sender, System.EventArgs e)
		{
			if(bUpDown)
			{
				bUpDown = false;
			}
		}

		//-----------------------------------------------------------
		private void C1FG_ComboCloseUp(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			int r = e.Row;
			int c = e.Col;

			{
				// The text picked in the combo is mapped to its data value through the cell
				// style's ComboList and UserData, then written and stored in the cell.
				object val = this.C1FG[r, c];
				// The value is written here, so the ValidateEdit that follows must not write it
				// again.
				bDontValidate = true;
				CellStyle config;
				config = this.C1FG.GetCellStyle(e.Row, e.Col);
				val = GetValueFromComboList(config.ComboList.Trim(), config.UserData, this.C1FG.Editor.Text);

				WriteItemValue(r, c, val);
				this.C1FG[r, c] = val;
			}
		}

		//-----------------------------------------------------------
		private void C1FG_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
		}

		//-----------------------------------------------------------
		private void C1FG_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e)
		{
			try
			{
				// Consumes the one-shot flag set by the combo or up-down handler.
				if (bDontValidate)
				{
					bDontValidate = false;
					return;
				}

				int nRow = e.Row;
				int nCol = e.Col;
 
				object obj = null;
				// A check-box cell writes true or false directly, with no range check.
				if(e.Checkbox != CheckEnum.None)
				{
					obj = (e.Checkbox == CheckEnum.Checked)?true:false;
					WriteItemValue(nRow, nCol, obj);
				}
				else
				{
                    // Setting Cancel rejects the edit when the text is empty, cannot be parsed to
                    // the item's type, or lies outside its range.
                    if (!ValidateInput(this.C1FG.Editor.Text, ref obj, (string)this.C1FG.Rows[nRow].UserData))
						{
							e.Cancel = true;
							return;
						}

					if(obj != null)
					{
                        // The editor text is replaced with the parsed value, so the cell shows the
                        // normalised form of the input.
                        this.C1FG.Editor.Text = obj.ToString();
						WriteItemValue(nRow, nCol, obj);
					}
				}
				
			}
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V8) Exception: " + excep.Message);
				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		//-----------------------------------------------------------
		private void WriteItemValue(int row, int col, object value)
		{
			try
			{
				// Rows are tied to subscription items by the full item name stored in UserData.
				string itemID = (string)this.C1FG.Rows[row].UserData;
				this.Cursor = Cursors.WaitCursor;

				// Requires a current subscription; with none, the resulting exception lands in the
				// catch below and is shown.
				for (int i = 0; i < m_Subscription.Items.Length; i++)
				{
					if (itemID == ((ItemIdentifier)m_Subscription.Items[i]).ItemName)
					{
						Opc.Da.ItemValue[] values = new Opc.Da.ItemValue[1];

						values[0] = new Opc.Da.ItemValue(itemID);

						// The handles come from the subscribed item, so the write addresses the
						// same server item the row displays.
						values[0].ClientHandle = ((ItemIdentifier)m_Subscription.Items[i]).ClientHandle;
						values[0].ItemPath = ((ItemIdentifier)m_Subscription.Items[i]).ItemName;
						values[0].ServerHandle = ((ItemIdentifier)m_Subscription.Items[i]).ServerHandle;

						values[0].Value = value;
						IdentifiedResult[] results = m_Subscription.Write(values);
						// An empty result array or any non-OK code is reported; the code is added
						// to the message when present.
						if (results.Length < 1 || results[0].ResultID != ResultID.S_OK)
						{
							string szErrorMsg = m_Res.GetString("MSG_NOTWRITTEN");
							if (results.Length > 0)
							{
								szErrorMsg += results[0].ResultID.ToString();
							}
							DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V8) : " + szErrorMsg);

							MessageBox.Show(szErrorMsg, m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
				
			}
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V5) Exception: " + excep.Message);
				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		//-----------------------------------------------------------
		private bool ValidateInput(string szValue, ref object value, string itemID)
		{
			try
			{
                double dLow, dHigh;
				// Blank input or a row without an item name is rejected before any lookup.
				if (szValue == null || szValue.Trim() == ""
					|| itemID == null || itemID.Trim() == "")
				{
					return false;
				}
				// The item is found by name in the selection list, and its properties are taken
				// from the same index of m_Properties.
				for (int i = 0; i < m_selItemsGroup1.Count; i++)
				{
					if (itemID == ((ItemIdentifier)m_selItemsGroup1[i]).ItemName
						&& m_Properties[i].GetType() == typeof(ItemProperty[]))
					{
						ItemProperty[] properties = (ItemProperty[])m_Properties[i];
						// Property 4 is the data type, following the PropertyIDs order set in
						// Show.
						Type DataType = (Type)properties[4].Value;
                        #region ItemValue-Initialisierung
                        if (DataType == typeof(float))
						{
							value = float.Parse(szValue);
						}
						else if (DataType == typeof(double))
						{
							value = double.Parse(szValue);
						}
						else if (DataType == typeof(byte))
						{
							value = byte.Parse(szValue);
						}
						else if (DataType == typeof(short))
						{
							value = short.Parse(szValue);
						}
						else if (DataType == typeof(int))
						{
							value = int.Parse(szValue);
						}
						else if (DataType == typeof(long))
						{
							value = long.Parse(szValue);
						}
						else
						{
							// Types without a branch above are converted by
							// Opc.Convert.ChangeType; a failure throws into the catch below.
							value = Opc.Convert.ChangeType(szValue, DataType);
						}
                        #endregion

						// A missing range bound leaves that side open.
						dLow = (properties[5].Value != null) ? System.Convert.ToDouble(properties[5].Value) : double.MinValue;
						dHigh = (properties[6].Value != null) ? System.Convert.ToDouble(properties[6].Value) : double.MaxValue;
						if (System.Convert.ToDouble(value) >= dLow 
                            && System.Convert.ToDouble(value) <= dHigh)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}

			}
			catch(Exception excep)
			{
 				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Also reached when the item is not in the current selection.
			return false;
		}

		//-----------------------------------------------------------
		private bool ParseDataForComboBox(string szData, Type DataType,
			ref string ComboItems, ref object[] ComboData)
		{
			float f = (float)1.1;
			string szFT;
			string [] szData_A;

			try
			{
				// Formatting 1.1 in the current culture yields the decimal separator at index 1,
				// e.g. "," for German.
				szFT = f.ToString();
				szFT = szFT.Substring(1, 1);
				if (szData == null || szData.Trim() == "")
					return false;

				// Parses entries of the form label[value] separated by '|'. For example,
				// "Off[0]|On[1]" gives ComboItems "Off | On" and two ComboData entries parsed by
				// UTILS.ParseData.
				szData_A = szData.Split('|');
				if (szData_A.Length > 0)
				{
					int idx1, idx2;
					int nret;
					nret = 0;
					int dim = 0;
					ComboData = new object[szData_A.Length];
					ComboItems = "";

					foreach(string sz in szData_A)
					{
                        #region find the "[" and "]"
                        idx1 = sz.IndexOf("[");
                        idx2 = sz.IndexOf("]");

                        // Entries with no label before '[' or without a closing ']' are skipped,
                        // and their ComboData slots stay null.
                        if (idx1 > 0 && idx2 > 0 && idx2 > idx1)
                        {
                            if (ComboItems.Trim() != "")
                            {
                                ComboItems += " | ";
                            }
                            ComboItems += sz.Substring(0, idx1);
                            szFT = sz.Substring(idx1 + 1, idx2 - idx1 - 1);
                            ComboData[dim] = UTILS.ParseData(szFT, DataType, ref nret);
                            dim++;
                        }

                        #endregion
                    }
                    // Returns true only when at least one entry was parsed.
                    if (dim > 0)
                    {
                        return true;
                    }
                }
			}
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V6) Exception: " + excep.Message + " : " + szData);
				MessageBox.Show(excep.Message + " : " + szData, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}

		//-----------------------------------------------------------
		private object GetValueFromComboList(string comboList, object data, object cellValue)
		{
			// When nothing matches, the cell value is returned unchanged.
			object objRet = cellValue;
			
			try
			{
				string[] ComboItems = comboList.Split('|');
				object[] ComboData = new object[] { 0 };
				int idx;
				// Only text values are mapped; any other type is returned as it is.
				if (cellValue.GetType() != typeof(string))
				{
					return objRet;
				}
				if (data != null)
				{
					ComboData = (object[])data;
				}
				// Matching is by position after trimming. For example, list "Off | On" with data
				// {0, 1} and cell text "On" returns 1.
				for (idx = 0; idx < ComboItems.Length && idx < ComboData.Length; idx++)
				{
					if (ComboItems[idx].Trim().CompareTo(((string)cellValue).Trim()) == 0)
					{
						objRet = ComboData[idx];
						break;
					}
				}
			}
			catch(Exception excep)
			{
				DebugInfo.AddMessageToLogFile(TRACE_ERROR, "(NI-V7) Exception: " + excep.Message);
				MessageBox.Show(excep.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return objRet;
			
		}

		//-----------------------------------------------------------
		private void Viewer_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// The timer is stopped first, so no tick can rebuild the table while the form closes.
			CheckTimer.Enabled = false;
			// When the MDI parent is closing, the subscription and connection are left as they
			// are.
			if (e.CloseReason == System.Windows.Forms.CloseReason.MdiFormClosing)
			{
				e.Cancel = false;
			}
			else
			{
                if (m_Subscription != null && m_Subscription.Server != null)
                {
                    // The handler is removed before cancelling, so no further callbacks reach the
                    // closing form.
                    m_Subscription.DataChanged -= new Opc.Da.DataChangedEventHandler(OnDataChanged);
                    m_Subscription.Server.CancelSubscription(m_Subscription);
                    m_Subscription = null;
                }
                Disconnect();
            }

		}



		//-----------------------------------------------------------
		private void CheckTimer_Tick(object sender, System.EventArgs e)
		{
			// The timer is off while the tick runs, so a slow rebuild cannot overlap the next
			// tick; it is re-enabled at the end.
			CheckTimer.Enabled = false;
			if (m_Subscription != null && m_Subscription.Server != null)
			{
				if (m_bDoRead)
				{
					m_bDoRead = false;
				}
			}
			else
			{
				m_bDoRead = false;
				// Rows from 1 on, skipping the header, are marked not connected before the table
				// is rebuilt from the last selection.
				for ( int i = 1 ; i < this.C1FG.Rows.Count ; i++)
				{
                    this.C1FG[i, 4] = qualityBits.badNotConnected.ToString();
					this.C1FG.Rows[i].Style = this.C1FG.Styles["ERROR"];
				}
                // Rebuilds from the last selection; if m_server is null, the exception is caught
                // and shown inside MakeViewerTable.
                this.MakeViewerTable(this.m_selItems);
            }
			CheckTimer.Enabled = true;
		}
		#region intern
		
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on explicit disposal, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Viewer));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.itemTV = new System.Windows.Forms.TreeView();
			this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.CheckTimer = new System.Windows.Forms.Timer(this.components);
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.itemTV);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.C1FG);
			this.splitContainer1.Size = new System.Drawing.Size(966, 582);
			this.splitContainer1.SplitterDistance = 238;
			this.splitContainer1.TabIndex = 0;
			// 
			// itemTV
			// 
			this.itemTV.Dock = System.Windows.Forms.DockStyle.Fill;
			this.itemTV.Location = new System.Drawing.Point(0, 0);
			this.itemTV.Name = "itemTV";
			this.itemTV.Size = new System.Drawing.Size(238, 582);
			this.itemTV.TabIndex = 1;
			this.itemTV.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.itemTV_BeforeExpand);
            this.itemTV.DoubleClick += new System.EventHandler(this.itemTV_DoubleClick);
			this.itemTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.itemTV_AfterSelect);
			// 
			// C1FG
			// 
			this.C1FG.AllowEditing = false;
			this.C1FG.ColumnInfo = resources.GetString("C1FG.ColumnInfo");
			this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
			this.C1FG.ExtendLastCol = true;
			this.C1FG.Location = new System.Drawing.Point(0, 0);
			this.C1FG.Name = "C1FG";
			this.C1FG.Rows.Count = 2;
			this.C1FG.Rows.DefaultSize = 17;
			this.C1FG.Size = new System.Drawing.Size(724, 582);
			this.C1FG.TabIndex = 1;
			this.C1FG.ComboCloseUp += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_ComboCloseUp);
			this.C1FG.ChangeEdit += new System.EventHandler(this.C1FG_ChangeEdit);
			this.C1FG.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_AfterEdit);
			this.C1FG.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.C1FG_ValidateEdit);
			// 
			// CheckTimer
			// 
			this.CheckTimer.Tick += new System.EventHandler(this.CheckTimer_Tick);
			// 
			// Viewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(966, 582);
			this.Controls.Add(this.splitContainer1);
			this.Name = "Viewer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=VIEWER_FRM";
			this.Text = "Viewer";
			this.Load += new System.EventHandler(this.Viewer_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Viewer_FormClosing);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
        #endregion
    }

}
