/*
 * Lets a user browse an OPC DA server's address space in a tree, pick items by double-click, and
 * watch and write their live values in a grid. Show fills the tree from the server through a
 * property filter and prunes folders without items; a double-click collects the picked items and
 * their properties into two parallel lists, and MakeViewerTable replaces the current subscription
 * with one for those items and has InitDiagram lay out one grid row per item under folder rows.
 * OnDataChanged brings server callbacks onto the UI thread, where CheckValuesForDisplaying updates
 * value, quality, time and row colour. Edits in the new-value column pass through ValidateEdit,
 * ComboCloseUp, CellButtonClick or a numeric editor, may ask for credentials, and end in
 * WriteItemValue; grid rows map back to items through the full item name kept in each row's
 * UserData.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using Opc;
using Opc.Da;
using TordeVel;

namespace GALMEVIA
{
    internal partial class Viewer : Form
    {
        /// <summary>
        /// Culture passed to the credential and send-value dialogs; the constructor overwrites this
        /// default.
        /// </summary>
        private string m_CultureString = "de";
        /// <summary>
        /// Picked ItemIdentifier objects, appended in the same order as m_Properties so that index
        /// k in one list belongs to index k in the other; ValidateInput and InitDiagram both rely
        /// on this pairing.
        /// </summary>
        private ArrayList m_selItemsGroup1 = new ArrayList();
        /// <summary>
        /// Per picked item, the ItemProperty array returned by the browse, read by position in the
        /// order of m_filters.PropertyIDs (0 description, 1 units, 2 access rights, 3 scan rate, 4
        /// data type, 5 low, 6 high, 8 send type, 9 send data, 10 decimals).
        /// </summary>
        private ArrayList m_Properties = new ArrayList();
        /// <summary>
        /// One-slot array whose only entry is set to m_selItemsGroup1 before a table rebuild,
        /// because OPCUTILS takes the selection as an array of lists.
        /// </summary>
        private ArrayList[] m_selItems = new ArrayList[1];
        private PELRAVELResources m_Res;
        private MSICONFIGSTRUCT m_ConfigData;
        /// <summary>
        /// The live subscription behind the grid; MakeViewerTable cancels it and builds a new one,
        /// and closing the form cancels it.
        /// </summary>
        private Subscription m_Subscription;
        private NumericUpDown NumUpDown = new NumericUpDown();
        private bool bUpDown = false;
        /// <summary>
        /// One-shot flag: set by the numeric editor, combo close-up and dialog paths that have
        /// already written a value, so the next ValidateEdit returns without writing again and
        /// clears it.
        /// </summary>
        private bool bDontValidate = false;
        /// <summary>
        /// Set when a data-change callback arrives with no values; the timer tick clears it.
        /// </summary>
        private bool m_bDoRead = false;
        private Opc.Da.Server m_server = null;
        /// <summary>
        /// Browse filter built in Show and reused by every Browse call, including lazy expansion.
        /// </summary>
        private BrowseFilters m_filters = null;

        /// <summary>
        /// Keeps configuration, resources and culture for later dialogs and messages before the
        /// designer code builds the controls.
        /// </summary>
        internal Viewer(MSICONFIGSTRUCT ConfigData, PELRAVELResources Res, string szCultureString)
        {
            m_CultureString = szCultureString;
            m_Res = Res;
            m_ConfigData = ConfigData;

            InitializeComponent();
        }


        /// <summary>
        /// Entry point that fills the tree and shows the form; with a null server only a warning is
        /// shown and the form stays hidden. The cursor is reset in finally on every path, including
        /// the early return.
        /// </summary>
        internal void Show(Opc.Da.Server server, string szCulture)
        {
            try
            {
                // Checked before the wait cursor is set, since the rest of the method dereferences
                // m_server.
                if (server == null)
                {
                    MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"), m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // A separate resource object for szCulture translates the form's texts, while
                // m_Res from the constructor still supplies message strings.
                PELRAVELResources Res = new PELRAVELResources(szCulture);
                Res.ChangeTextInForm(this);

                m_server = server;

                // Property values are requested for a fixed set of IDs only; the later positional
                // reads of each item's ItemProperty array depend on this order.
                m_filters = new BrowseFilters();
                m_filters.ReturnAllProperties = false;
                m_filters.ReturnPropertyValues = true;
                // Server names containing this text get four extra properties (visibility, send
                // type, send data, decimals) and a vendor filter; other servers get only the first
                // seven, so code reading index 8 and above guards on array length.
                if (m_server.Name.IndexOf("PELRAVEL.MSIOPCServer") != -1)
                {
                    m_filters.PropertyIDs = new Opc.Da.PropertyID[] {
                        Property.DESCRIPTION,
                        Property.ENGINEERINGUINTS,
                        Property.ACCESSRIGHTS,
                        Property.SCANRATE,
                        Property.DATATYPE,
                        Property.LOWEU,
                        Property.HIGHEU,
                        Property.INVIEWERVISIBLE,
                        Property.VIEWERSENDTYPE,
                        Property.VIEWERSENDDATA,
                        Property.NODECIMALS
                    };
                    m_filters.VendorFilter = "VIEWERITEMS";
                }
                else
                {
                    // Same first seven IDs in the same order, so indexes 0 to 6 mean the same for
                    // both kinds of server.
                    m_filters.PropertyIDs = new Opc.Da.PropertyID[] {
                        Property.DESCRIPTION,
                        Property.ENGINEERINGUINTS,
                        Property.ACCESSRIGHTS,
                        Property.SCANRATE,
                        Property.DATATYPE,
                        Property.LOWEU,
                        Property.HIGHEU
                    };
                }
                
                        
                itemTV.Nodes.Clear();
                itemTV.Nodes.Add(m_server.Name);

                // The single root node stands for the server and has no Tag, so Browse starts from
                // the top of the address space.
                TreeNode rootNode = itemTV.Nodes[0];
                // Browses the whole tree eagerly, recursing into every element with children,
                // before the form is shown.
                Browse(rootNode);
                // Walks backwards because removing a node shifts the indexes of later siblings;
                // NodeHasItems also prunes empty folders deeper down.
                for (int num = rootNode.Nodes.Count - 1; num >= 0; num--)
                {
                    if (!NodeHasItems(rootNode.Nodes[num])) rootNode.Nodes[num].Remove();
                }
                // Sorts all levels alphabetically by node text after pruning.
                itemTV.Sort();
                base.Show();
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Replaces a node's children with the elements the server returns under it, recursing into
        /// each element that has children. A node without a BrowseElement tag browses from the root
        /// (item null). Each recursive call has its own try, so a failure in one branch is logged
        /// and shown while the other branches still load.
        /// </summary>
        private void Browse(TreeNode node)
        {
            try
            {
                // fetch the contents of the OPC server.
                BrowseElement browseElement = null;
                ItemIdentifier item = null;
                
                // Exact type match, so the root node with a null Tag and the empty placeholder
                // nodes never build an identifier.
                if (node.Tag != null && node.Tag.GetType() == typeof(BrowseElement))
                {
                    browseElement = (BrowseElement)node.Tag;
                    item = new ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);
                }
                    // clear the current contents.
                    node.Nodes.Clear();
                // Only the elements returned by this one call are added; the position output is
                // not passed back to the server.
                BrowsePosition position = null;
                BrowseElement[] errors = m_server.Browse(item, m_filters, out position);
                // Despite its name, this array holds the browse elements under the node.
                if (errors != null)
                {
                    TreeNode childNode = new TreeNode();
                    // populate the nodes.
                    foreach (BrowseElement browseElem in errors)
                    {
                        childNode = AddBrowseElement(node, browseElem);
                        if (browseElem.HasChildren)
                        {
                            // Recursion depth equals the depth of the server's folder tree.
                            Browse(childNode);
                        }
                    }
                }
            }
            catch (Exception exception) 
            {
                // The log text carries a fixed marker so entries can be told apart from the other
                // exception handlers here.
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V2) Exception: " + exception.Message);
                MessageBox.Show( exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);	
            }		
		}

        internal void Initialize(Opc.Da.Server server)
        {
            if (server == null)
            {
                MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"), m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            m_server = server;

            BrowseFilters filter = new BrowseFilters();
            filter.ReturnAllProperties = true;
            filter.ReturnPropertyValues = true;

            base.Show();

            itemTV.Nodes.Clear();

        }

        private void itemTV_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode selectedNode = itemTV.SelectedNode;
            PickCheckPopUpMenu(selectedNode);
        }

        /// <summary>
        /// Lazy expansion: a node whose first child is the empty placeholder from AddBrowseElement
        /// is browsed now, and Browse clears the placeholder first. Nodes already filled by Show
        /// have real children with text, so they are not browsed again.
        /// </summary>
        private void itemTV_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            TreeNode expNode = e.Node;
            if (IsBrowseElementNode(expNode) && expNode.Nodes.Count >= 1
                && expNode.Nodes[0].Text == "")
                Browse(expNode);
        }

        /// <summary>
        /// Builds a new viewer table from the selected node: a folder contributes every item below
        /// it, a leaf contributes itself. Both selection lists are cleared first, so each
        /// double-click replaces the earlier selection instead of adding to it.
        /// </summary>
        private void itemTV_DoubleClick(object sender, System.EventArgs e)
        {
            TreeNode rootNode = itemTV.SelectedNode;
            if (rootNode != null)
            {
                m_selItemsGroup1.Clear();
                m_Properties.Clear();
                // For a folder each child is picked in turn, and PickNode descends through
                // sub-folders, so all items in the subtree are collected in tree order.
                if (rootNode.Nodes != null && rootNode.Nodes.Count > 0)
                {
                    foreach (TreeNode node in rootNode.Nodes)
                    {
                        PickNode(node);
                    }
                }
                else
                {
                    // A node without children is picked directly; a non-item node gives nothing,
                    // and the table is then rebuilt from an empty selection.
                    PickNode(rootNode);
                }
                // Stores the list object itself, not a copy, so later changes to m_selItemsGroup1
                // are seen through m_selItems.
                m_selItems[0] = m_selItemsGroup1;
                MakeViewerTable(m_selItems);
                // The timer runs at the subscription's update rate and stops when no subscription
                // could be made.
                if (m_Subscription != null) 
                {
                    CheckTimer.Interval = m_Subscription.State.UpdateRate;
                    CheckTimer.Enabled = true;
                }
                else CheckTimer.Enabled = false;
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

		/// <summary>
		/// True only when the Tag is exactly a BrowseElement, so root and placeholder nodes are
		/// excluded.
		/// </summary>
		private bool IsBrowseElementNode(TreeNode node)
		{
			if (node == null || node.Tag == null)
			{
				return false;
			}

			return node.Tag.GetType() == typeof(BrowseElement);
		}

        /// <summary>
        /// Adds one tree node for a browse element, keeps the element in Tag for later picking and
        /// browsing, and returns the new node so the caller can recurse into it.
        /// </summary>
        private TreeNode AddBrowseElement(TreeNode parent, BrowseElement element)
        {
            TreeNode subNode = new TreeNode(element.Name);

            bool isItem = element.IsItem;

            subNode.Tag = element;

            // An element with children gets one empty, untagged child so the tree draws an expand
            // button; itemTV_BeforeExpand detects it by its empty text.
            if (element.HasChildren)
            {
                subNode.Nodes.Add(new TreeNode());
            }

            int index = parent.Nodes.Add(subNode);

            // TreeNodeCollection.Add returns the index of the added node, so this yields the node
            // just added.
            return (index >= 0) ? parent.Nodes[index] : parent;
        }

        /// <summary>
        /// Appends one item, or recursively every item under a folder node, to the two parallel
        /// selection lists; nodes without a BrowseElement tag are ignored.
        /// </summary>
        private void PickNode(TreeNode node)
        {
            if (node != null && IsBrowseElementNode(node))
            {
                BrowseElement browseElement = (BrowseElement)node.Tag;
                // Identifier and properties are added together so the two lists stay the same
                // length and aligned by index.
                if (browseElement.IsItem)
                {
                    ItemIdentifier item = new ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);
                    if (item != null)
                    {
                        m_selItemsGroup1.Add(item);
                        m_Properties.Add(browseElement.Properties);
                    }
                }
                else
                {
                    // Placeholder children have no tag and are skipped by the IsBrowseElementNode
                    // check on the next call.
                    foreach (TreeNode childNode in node.Nodes)
                    {
                        PickNode(childNode);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether a node or its subtree holds at least one item, and removes child
        /// subtrees without items along the way, so calling it also prunes the tree. Untagged nodes
        /// such as placeholders count as empty.
        /// </summary>
        private bool NodeHasItems(TreeNode node)
        {
            bool bHasItems = false;
            if(node != null)
            {
                if (IsBrowseElementNode(node))
                {
                    BrowseElement browseElement = (BrowseElement)node.Tag;
                    if (browseElement.IsItem)
                    {
                        ItemIdentifier item = new ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);
                        if (item != null) return true;
                    }
                    else
                    {
                        // Backwards so removals do not skip the next child. Example: children A
                        // (item) and B (empty folder): B at index 1 is removed first, then A
                        // returns true, so the folder keeps A and reports true.
                        for (int num = node.Nodes.Count - 1; num >= 0; num--)
                        {
                            if (!NodeHasItems(node.Nodes[num])) node.Nodes[num].Remove();
                            else bHasItems = true;
                        }
                        // A folder whose children were all removed reports false, and its own
                        // parent then removes it.
                        return bHasItems;
                    }
                }
                else return false;
            }
            return false;
        }

        private void PickCheckPopUpMenu(TreeNode node)
        {
            if(node != null)
            {
                if(node.Nodes.Count >= 1 && node.Nodes[0].Text != "") //Expanded
                {
                    if (IsBrowseElementNode(node.Nodes[0]))
                    {
                        BrowseElement browseElement = (BrowseElement)node.Nodes[0].Tag;
                    }
                }
                else if(node.Nodes.Count < 1)
                {
                    if (IsBrowseElementNode(node))
                    {
                        BrowseElement browseElement = (BrowseElement)node.Tag;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels any current subscription, clears the grid, subscribes to the picked items at the
        /// fastest scan rate among them, reports items the server rejected, and builds the grid
        /// when at least one item was accepted. The wait cursor is reset in finally, including on
        /// the early return.
        /// </summary>
        private void MakeViewerTable(ArrayList[] SelectedItems){
            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // Returns before the old subscription is touched, so grid and subscription stay as
                // they were.
                if (SelectedItems == null || SelectedItems.Length < 1) return;

                // Picks the smallest positive scan rate from property index 3. Example: rates
                // 1000, 0 and 250 give 250; no usable rate leaves int.MaxValue, which the next
                // step turns into 5000.
                int minUpdateRate = int.MaxValue;
                foreach (ItemProperty[] vitems in m_Properties)
                {
                    if (vitems.Length >= 4)
                    {
                        // Property arrays shorter than four entries are skipped, as are rates of
                        // zero or below.
                        int iVal = System.Convert.ToInt32(vitems[3].Value);
                        if (iVal > 0 && iVal < minUpdateRate) minUpdateRate = iVal;
                    }
                }
                
                // Caps the rate at 5000, e.g. a single item with rate 8000 is subscribed at 5000.
                if (minUpdateRate == int.MaxValue || minUpdateRate > 5000) minUpdateRate = 5000;

                // The old subscription is cancelled before the new one is made, so callbacks from
                // it stop updating the grid.
                if (m_Subscription != null && m_Subscription.Server != null)
                {
                    m_Subscription.Server.CancelSubscription(m_Subscription);
                    m_Subscription = null;
                }
                C1FG.Clear();

                // The update rate goes to the new subscription; itemTV_DoubleClick later reads it
                // back through State.UpdateRate for the timer interval.
                m_Subscription = OPCUTILS.CreateSubscription(m_server, minUpdateRate, SelectedItems, false, null);

                if(m_Subscription != null)
                {
                    // Returns one result per requested item; each failure is logged and shown in
                    // its own message box.
                    ItemResult[] itemresult = OPCUTILS.AddItemsToSubscription(m_Subscription, m_selItems);
                    for (int num = 0; num < itemresult.Length; num++)
                    {
                        if (itemresult[num].ResultID != ResultID.S_OK)
                        {
                            string szError = itemresult[num].ItemName + " : " + OPCUTILS.GetErrorText(itemresult[num].ResultID, m_Subscription);
                            DebugInfo.AddMessageToLogFile((short)MesageType.Error, szError);
                            MessageBox.Show(szError, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);	
                        }
                    }
                    // InitDiagram runs before the handler is attached, so callbacks only arrive
                    // once grid rows exist to match them.
                    if (m_Subscription.Items != null && m_Subscription.Items.Length > 0)
                    {
                        InitDiagram();
                        m_Subscription.DataChanged += new DataChangedEventHandler(OnDataChanged);
                    }
                    else m_server.CancelSubscription(m_Subscription);
                }
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V1) Exception: " + exception.Message);
                MessageBox.Show(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }

        }

        private void InitDiagramOld()
        {
            if (m_Subscription == null)
                return;

            try
            {
                int newRowIndex = 0;
                int pos = -1;
                C1FG.Cols.Count = 8;
                C1FG.Rows.Count = 1;

                C1FG.Cols.Fixed = 0;
                C1FG.Rows.Fixed = 1;
                C1FG.AllowEditing = true;

                C1FG[0, 0] = m_Res.GetString("NAME");
                C1FG.Cols[0].AllowEditing = false;
                C1FG[0, 1] = m_Res.GetString("MEASVAL");
                C1FG.Cols[1].AllowEditing = false;
                C1FG[0, 2] = m_Res.GetString("EU");
                C1FG.Cols[2].AllowEditing = false;
                C1FG[0, 3] = m_Res.GetString("QUALITY");
                C1FG.Cols[3].AllowEditing = false;
                C1FG[0, 4] = m_Res.GetString("DATTIM");
                C1FG.Cols[4].AllowEditing = false;
                C1FG[0, 5] = m_Res.GetString("NEWVALUE");
                C1FG.Cols[5].AllowEditing = true;
                C1FG[0, 6] = m_Res.GetString("RANGE");
                C1FG.Cols[6].AllowEditing = false;
                C1FG[0, 7] = m_Res.GetString("DESCR");
                C1FG.Cols[7].AllowEditing = false;

                C1FG.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.WhenEditing;

                C1.Win.C1FlexGrid.CellStyle style = C1FG.Styles.Normal;
                style = C1FG.Styles.Add("SourceNode");
                style.BackColor = Color.LightGray;
                style.Font = new Font(C1FG.Font, FontStyle.Bold);

                C1FG.Tree.Column = 0;
                C1FG.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.Symbols |
                                           C1.Win.C1FlexGrid.TreeStyleFlags.Lines |
                                           C1.Win.C1FlexGrid.TreeStyleFlags.ButtonBar;
                C1FG.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Nodes;

                style = C1FG.Styles.Add("BOOL");
                style.ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;
                style = C1FG.Styles.Add("NOTWRITE");
                style.BackColor = Color.LightYellow;
                C1FG.Col = 0;

                ItemResult[] result = OPCUTILS.AddItemsToSubscription(m_Subscription, m_selItems);

                string[] prevnodes = new string[1];
                prevnodes[0] = null;

                for (int j = 0; j < result.Length && j< m_Subscription.Items.Length; j++)
                {
                    if (result[j].ResultID == ResultID.S_OK)
                    {
                        string[] nodes = ((ItemIdentifier)result[j]).ItemName.Split('/');
                        int i = 0;
                        foreach (string szNode in nodes)
                        {
                            if (i < nodes.Length - 1)
                            {
                                if (i < prevnodes.Length && szNode != prevnodes[i])
                                    MakeNode(szNode, i);
                                else if (i >= prevnodes.Length) 
                                    MakeNode(szNode, i);
                            }
                            i++;
                        }
                        prevnodes = nodes;
                        C1FG.Rows.Add();
                        newRowIndex = C1FG.Rows.Count - 1;
                        C1FG.Rows[newRowIndex].UserData = ((ItemIdentifier)result[j]).ItemName;
                        pos = ((ItemIdentifier)result[j]).ItemName.LastIndexOf("/");
                        if (pos != -1)
                            C1FG[newRowIndex, 0] = ((ItemIdentifier)result[j]).ItemName.Substring(pos + 1);
                        else
                            C1FG[newRowIndex, 0] = ((ItemIdentifier)result[j]).ItemName;
                    }
                    else
                    {
                        string szError = ((ItemIdentifier)result[j]).ItemName + " : " + OPCUTILS.GetErrorText(result[j].ResultID, m_Subscription);
                        DebugInfo.AddMessageToLogFile((short)MesageType.Error, szError);
                        MessageBox.Show(szError, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);	
                    }

                }

                if (m_Properties.Count > 0 && m_Properties.Count == m_Subscription.Items.Length)
                {
			        int newProperties = 0;
			        foreach (ItemProperty[] vitems in m_Properties) 
			        {
				        for (int j = 1; j < C1FG.Rows.Count; j++)
				        {
					        string itemname = (string)C1FG.Rows[j].UserData;
					        if (itemname != null && itemname == ((ItemIdentifier)m_Subscription.Items[newProperties]).ItemName)
					        {
						        C1FG[j,7] = vitems[0].Value;
                                C1FG[j, 2] = vitems[1].Value;

						        if (vitems[2].Value != null && ((accessRights)vitems[2].Value == accessRights.readWritable || (accessRights)vitems[2].Value == accessRights.writable))
						        {
							        System.Type dType = typeof(float);
							        int nType = 0;
							        string szVal = "";

							        if (vitems.Length > 4) dType = (System.Type)vitems[4].Value;
							        if (vitems.Length > 8) nType = (int)vitems[8].Value;
							        if (vitems.Length > 9) szVal = (string)vitems[9].Value;

							        if (dType == typeof(bool)) C1FG.SetCellStyle(j, 1, C1FG.Styles["BOOL"]);

							        if (nType == 0)
							        {
								        if (dType == typeof(bool)) 
								        {
									        C1FG.SetCellStyle(j, 5, C1FG.Styles["BOOL"]);
									        C1FG.SetCellCheck(j, 5, C1.Win.C1FlexGrid.CheckEnum.Unchecked);
								        }
								        else
								        {
                                            C1.Win.C1FlexGrid.CellStyle b3 = C1FG.Styles.Add("BUTTON" + j.ToString());
									        b3.ComboList = "...";
									        b3.UserData = vitems;
									        C1FG.SetCellStyle(j, 5, b3);
								        }
							        }
							        else if (nType == 1)
							        {
                                        C1.Win.C1FlexGrid.CellStyle b4 = C1FG.Styles.Add("BUTTON" + j.ToString());
								        b4.ComboList = "|...";
								        b4.UserData = vitems;
								        C1FG.SetCellStyle(j, 5, b4);
							        }
							        else if (nType == 2)
							        {
                                        C1.Win.C1FlexGrid.CellStyle newstyle = C1FG.Styles.Add("Editor" + j.ToString());
								        NumericUpDown numericUpDown = new NumericUpDown();
								        numericUpDown.Minimum = vitems[5].Value != null ? System.Convert.ToDecimal(vitems[5].Value) : decimal.MinValue;
								        numericUpDown.Maximum = vitems[6].Value != null ? System.Convert.ToDecimal(vitems[6].Value) : decimal.MaxValue;
                                        int iDecPlaces = numericUpDown.DecimalPlaces;
                                        numericUpDown.Increment = UTILS.ParseData(szVal, dType, ref iDecPlaces);
                                        numericUpDown.DecimalPlaces = iDecPlaces;
								        numericUpDown.ValueChanged += new System.EventHandler(num_ValueChanged);

								        newstyle.Editor = numericUpDown;
								        C1FG.SetCellStyle(j, 5, newstyle);
							        }
							        else if (nType == 3)
							        {
                                        C1.Win.C1FlexGrid.CellStyle comboBox = C1FG.Styles.Add("COMBOBOX" + j.ToString());
								        string comboItems = null;
                                        object[] comboData = new object[1];
								        if (ParseDataForComboBox(szVal, dType, ref comboItems, ref comboData))
								        {
									        comboBox.ComboList = comboItems;
									        comboBox.UserData = comboData;
								        }
								        C1FG.SetCellStyle(j, 5, comboBox);
							        }
							        else
							        {
								        C1FG.SetCellStyle(j, 5, C1FG.Styles["NOTWRITE"]);
                                        C1FG.Rows[j].AllowEditing = false;

							        }
						        }
						        else
						        {
							        C1FG.SetCellStyle(j, 5, C1FG.Styles["NOTWRITE"]);
							        C1FG.Rows[j].AllowEditing = false;
						        }
						        string min = "";
						        string max = "";
						        if(vitems[5].Value != null) 
							        min = vitems[5].Value.ToString();
						        if(vitems[6].Value != null) 
							        max = vitems[6].Value.ToString();
						        C1FG[j,6] = min + " ... " + max;
					        }
				        }
				        newProperties++;
			        }
                }

                style = C1FG.Styles.Add("Standard");
                style.BackColor = Color.White;
                style = C1FG.Styles.Add("HiHi");
                style.BackColor = Color.Red;
                style = C1FG.Styles.Add("Hi");
                style.BackColor = Color.OrangeRed;
                style = C1FG.Styles.Add("Lo");
                style.BackColor = Color.LightBlue;
                style = C1FG.Styles.Add("LoLo");
                style.BackColor = Color.Blue;
                style = C1FG.Styles.Add("ERROR");
                style.BackColor = Color.DarkGray;
                C1FG.AutoSizeCols();
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V3) Exception: " + exception.Message);
                MessageBox.Show(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lays out the grid for the current subscription: a fixed header row, eight columns,
        /// folder rows built from the '/'-separated item names, one row per item, and then per-item
        /// editors for the new-value column taken from the stored properties. Exceptions are logged
        /// and shown, leaving the grid partly built.
        /// </summary>
        private void InitDiagram()
        {
            if (m_Subscription == null) return;

            try
            {
                int newRowIndex = 0;
                int pos = -1;

                // initialize the cell and selection styles.
                C1FG.Cols.Count = 8;
                // Resetting the rows to one leaves only the header row, so each rebuild starts
                // without old item rows.
                C1FG.Rows.Count = 1;

                C1FG.Cols.Fixed = 0;
                // Only the header row is fixed; column 0 stays scrollable and is also the tree
                // column.
                C1FG.Rows.Fixed = 1;
                C1FG.AllowEditing = true;

                // Column roles used elsewhere: 0 name, 1 measured value, 2 units, 3 quality, 4
                // time stamp, 5 new value (the only editable column), 6 range, 7 description.
                C1FG[0, 0] = m_Res.GetString("NAME");
                C1FG.Cols[0].AllowEditing = false;
                C1FG[0, 1] = m_Res.GetString("MEASVAL");
                C1FG.Cols[1].AllowEditing = false;
                C1FG[0, 2] = m_Res.GetString("EU");
                C1FG.Cols[2].AllowEditing = false;
                C1FG[0, 3] = m_Res.GetString("QUALITY");
                C1FG.Cols[3].AllowEditing = false;
                C1FG[0, 4] = m_Res.GetString("DATTIM");
                C1FG.Cols[4].AllowEditing = false;
                C1FG[0, 5] = m_Res.GetString("NEWVALUE");
                C1FG.Cols[5].AllowEditing = true;
                C1FG[0, 6] = m_Res.GetString("RANGE");
                C1FG.Cols[6].AllowEditing = false;
                C1FG[0, 7] = m_Res.GetString("DESCR");
                C1FG.Cols[7].AllowEditing = false;

                // Edit buttons appear only while a cell is being edited.
                C1FG.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.WhenEditing;

                C1.Win.C1FlexGrid.CellStyle style = C1FG.Styles.Normal;
                style = C1FG.Styles.Add("SourceNode");
                style.BackColor = Color.LightGray;
                style.Font = new Font(C1FG.Font, FontStyle.Bold);

                // Column 0 draws the outline of node rows; node merging lets folder names span the
                // empty cells to their right.
                C1FG.Tree.Column = 0;
                C1FG.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.Symbols |
                                            C1.Win.C1FlexGrid.TreeStyleFlags.Lines |
                                            C1.Win.C1FlexGrid.TreeStyleFlags.ButtonBar;
                C1FG.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Nodes;

                // BOOL centres the check box for boolean cells; NOTWRITE marks the new-value cell
                // of rows that cannot be written.
                style = C1FG.Styles.Add("BOOL");
                style.ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;
                style = C1FG.Styles.Add("NOTWRITE");
                style.BackColor = Color.LightYellow;

                C1FG.Col = 0;

                // Holds the path parts of the previous item so a folder row is added only where a
                // name changes.
                string[] prevnodes = new string[1];
                prevnodes[0] = null;
                foreach(Opc.Da.Item item in m_Subscription.Items)
                {
                    // Example: "A/B/x" then "A/B/y" then "A/C/z": the first gives folder rows A
                    // (level 0) and B (level 1) and item x; the second matches A and B and adds
                    // only item y; the third matches A, adds folder C at level 1, then item z.
                    string[] nodes = ((ItemIdentifier)item).ItemName.Split('/');
                    int i = 0;
                    foreach (string szNode in nodes)
                    {
                        // The last part is the item itself, so only the parts before it can become
                        // folder rows; an item name without '/' adds no folder row.
                        if (i < nodes.Length - 1)
                        {
                            if (i < prevnodes.Length && szNode != prevnodes[i])
                                MakeNode(szNode, i);
                            else if (i >= prevnodes.Length)
                                MakeNode(szNode, i);
                        }
                        i++;
                    }
                    // Items are handled in the subscription's order, so folder rows appear just
                    // before the first item that needs them.
                    prevnodes = nodes;
                    C1FG.Rows.Add();
                    newRowIndex = C1FG.Rows.Count - 1;
                    // The full item name in UserData ties the row to its item for value updates,
                    // writes and validation; folder rows leave UserData empty and never match.
                    C1FG.Rows[newRowIndex].UserData = ((ItemIdentifier)item).ItemName;
                    // Shows only the part after the last '/', e.g. "A/B/x" shows "x".
                    pos = ((ItemIdentifier)item).ItemName.LastIndexOf("/");
                    if (pos != -1)
                        C1FG[newRowIndex, 0] = ((ItemIdentifier)item).ItemName.Substring(pos + 1);
                    else
                        C1FG[newRowIndex, 0] = ((ItemIdentifier)item).ItemName;
                }

                // Properties are applied only when there is one property array per subscribed
                // item, because they are matched to the items by index.
                if (m_Properties.Count > 0 && m_Properties.Count == m_Subscription.Items.Length)
                {
                    // Counts the property arrays and selects Items[newProperties] as the item they
                    // belong to, assuming the subscription keeps the picked order.
                    int newProperties = 0;
                    foreach (ItemProperty[] vitems in m_Properties)
                    {
                        // Searches every row for the item's name, so each property array costs one
                        // pass over the grid.
                        for (int j = 1; j < C1FG.Rows.Count; j++)
                        {
                            string itemname = (string)C1FG.Rows[j].UserData;
                            if (itemname != null && itemname == ((ItemIdentifier)m_Subscription.Items[newProperties]).ItemName)
                            {
                                C1FG[j, 7] = vitems[0].Value;
                                C1FG[j, 2] = vitems[1].Value;

                                // The new-value cell gets an editor only when the access-rights
                                // property says the item can be written.
                                if (vitems[2].Value != null && ((accessRights)vitems[2].Value == accessRights.readWritable || (accessRights)vitems[2].Value == accessRights.writable))
                                {
                                    System.Type dType = typeof(float);
                                    int nType = 0;
                                    string szVal = "";

                                    // Without the extra properties the defaults hold: data type
                                    // float, send type 0, empty send data.
                                    if (vitems.Length > 4) dType = (System.Type)vitems[4].Value;
                                    if (vitems.Length > 8) nType = (int)vitems[8].Value;
                                    if (vitems.Length > 9) szVal = (string)vitems[9].Value;

                                    if (dType == typeof(bool)) C1FG.SetCellStyle(j, 1, C1FG.Styles["BOOL"]);

                                    // Send type chooses the editor: 0 a check box for booleans or
                                    // a button cell for other types, 1 an editable button cell, 2
                                    // a numeric up-down, 3 a drop-down list, anything else
                                    // read-only.
                                    if (nType == 0)
                                    {
                                        if (dType == typeof(bool))
                                        {
                                            C1FG.SetCellStyle(j, 5, C1FG.Styles["BOOL"]);
                                            C1FG.SetCellCheck(j, 5, C1.Win.C1FlexGrid.CheckEnum.Unchecked);
                                        }
                                        else
                                        {
                                            // Each row gets its own style name so it can carry its
                                            // own property array in UserData; C1FG_CellButtonClick
                                            // reads it back from there to open the send-value
                                            // dialog.
                                            C1.Win.C1FlexGrid.CellStyle b3 = C1FG.Styles.Add("BUTTON" + j.ToString());
                                            b3.ComboList = "...";
                                            b3.UserData = vitems;
                                            C1FG.SetCellStyle(j, 5, b3);
                                        }
                                    }
                                    else if (nType == 1)
                                    {
                                        // The leading '|' in the combo list makes the cell text
                                        // editable as well as offering the button.
                                        C1.Win.C1FlexGrid.CellStyle b4 = C1FG.Styles.Add("BUTTON" + j.ToString());
                                        b4.ComboList = "|...";
                                        b4.UserData = vitems;
                                        C1FG.SetCellStyle(j, 5, b4);
                                    }
                                    else if (nType == 2)
                                    {
                                        // The up-down control is kept in a row-specific style, and
                                        // num_ValueChanged writes each change of it straight to
                                        // the server.
                                        C1.Win.C1FlexGrid.CellStyle newstyle = C1FG.Styles.Add("Editor" + j.ToString());
                                        NumericUpDown numericUpDown = new NumericUpDown();
                                        // Without a low or high property the bounds fall back to
                                        // the decimal extremes.
                                        numericUpDown.Minimum = vitems[5].Value != null ? System.Convert.ToDecimal(vitems[5].Value) : decimal.MinValue;
                                        numericUpDown.Maximum = vitems[6].Value != null ? System.Convert.ToDecimal(vitems[6].Value) : decimal.MaxValue;
                                        int iDecPlaces = numericUpDown.DecimalPlaces;
                                        // The step size and decimal places come from
                                        // UTILS.ParseData applied to the send-data property; the
                                        // decimal places arrive through the ref argument.
                                        numericUpDown.Increment = UTILS.ParseData(szVal, dType, ref iDecPlaces);
                                        numericUpDown.DecimalPlaces = iDecPlaces;
                                        numericUpDown.ValueChanged += new System.EventHandler(num_ValueChanged);

                                        newstyle.Editor = numericUpDown;
                                        C1FG.SetCellStyle(j, 5, newstyle);
                                    }
                                    else if (nType == 3)
                                    {
                                        // The style keeps both the shown labels and the values
                                        // behind them, so GetValueFromComboList can map the chosen
                                        // label back to a value.
                                        C1.Win.C1FlexGrid.CellStyle comboBox = C1FG.Styles.Add("COMBOBOX" + j.ToString());
                                        string comboItems = null;
                                        object[] comboData = new object[1];
                                        // When parsing fails the cell still gets the style, but
                                        // without a list or values.
                                        if (ParseDataForComboBox(szVal, dType, ref comboItems, ref comboData))
                                        {
                                            comboBox.ComboList = comboItems;
                                            comboBox.UserData = comboData;
                                        }
                                        C1FG.SetCellStyle(j, 5, comboBox);
                                    }
                                    else
                                    {
                                        // Unknown send types make the whole row read-only,
                                        // new-value cell included.
                                        C1FG.SetCellStyle(j, 5, C1FG.Styles["NOTWRITE"]);
                                        C1FG.Rows[j].AllowEditing = false;

                                    }
                                }
                                else
                                {
                                    // Items that are not writable get the same read-only look and
                                    // row lock.
                                    C1FG.SetCellStyle(j, 5, C1FG.Styles["NOTWRITE"]);
                                    C1FG.Rows[j].AllowEditing = false;
                                }
                                // Range text is "low ... high", e.g. "0 ... 100"; a missing bound
                                // leaves its side empty, e.g. " ... 100".
                                string min = "";
                                string max = "";
                                if (vitems[5].Value != null)
                                    min = vitems[5].Value.ToString();
                                if (vitems[6].Value != null)
                                    max = vitems[6].Value.ToString();
                                C1FG[j, 6] = min + " ... " + max;
                            }
                        }
                        newProperties++;
                    }
                }

                // Row colours used by CheckValuesForDisplaying for limit states and errors;
                // Standard resets a row to white.
                style = C1FG.Styles.Add("Standard");
                style.BackColor = Color.White;
                style = C1FG.Styles.Add("HiHi");
                style.BackColor = Color.Red;
                style = C1FG.Styles.Add("Hi");
                style.BackColor = Color.OrangeRed;
                style = C1FG.Styles.Add("Lo");
                style.BackColor = Color.LightBlue;
                style = C1FG.Styles.Add("LoLo");
                style.BackColor = Color.Blue;
                style = C1FG.Styles.Add("ERROR");
                style.BackColor = Color.DarkGray;
                // Column widths fit the contents after all rows are in place; OnDataChanged refits
                // them after each update.
                C1FG.AutoSizeCols();

            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V3) Exception: " + exception.Message);
                MessageBox.Show(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Writes the up-down value of the selected cell as soon as it changes. The flags are set
        /// first so the ValidateEdit that follows does not write again, and the write happens only
        /// for a single-cell selection on a data row whose style carries an up-down editor.
        /// </summary>
        private void num_ValueChanged(object sender, System.EventArgs e)
        {
            //value can sent to the server
            int row = C1FG.Selection.r1;
            int col = C1FG.Selection.c1;
            string szUsername = "..........";
            bUpDown = true;
            bDontValidate = true;
            // Row 0 is the header, so only rows from 1 up are written.
            if (row == C1FG.Selection.r2 && col == C1FG.Selection.c2 && row > 0 && row < C1FG.Rows.Count)
            {
                C1.Win.C1FlexGrid.CellStyle style = C1FG.GetCellStyle(row, col);
                if (style.Editor.GetType() != typeof(NumericUpDown)) return;
                NumericUpDown num = (NumericUpDown)style.Editor;

                object value = num.Value;
                // Depending on the configuration the user must confirm with credentials;
                // cancelling the dialog skips the write, and the placeholder name is logged
                // otherwise.
                if (m_ConfigData.CnfData.SendVal != UserRights.None)
                {
                    UserAndPasswordForm pwForm = new UserAndPasswordForm(m_CultureString);

                    if (!pwForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData)) return;
                    szUsername = pwForm.m_Username;
                }
                // Passes the control's decimal Value as the value to write.
                WriteItemValue(row, col, value, szUsername);
            }
        }


        /// <summary>
        /// Appends a folder row with the given text at the given outline level. Rows are appended
        /// at the end, so callers must add it before the item rows that belong under it.
        /// </summary>
        private void MakeNode(string szNode, int level)
        {
            int newRowIndex = C1FG.Rows.Count;
            int col = 0;
            C1FG.Rows.Add();
            C1FG[newRowIndex, col] = szNode;
            // Marking the row as a node lets the grid's tree in column 0 draw and collapse it at
            // this level.
            C1FG.Rows[newRowIndex].IsNode = true;
            C1FG.Rows[newRowIndex].Node.Level = level;

            C1FG.SetCellStyle(newRowIndex, col, C1FG.Styles["SourceNode"]);

            C1FG.Rows[newRowIndex].Visible = true;
        }

        /// <summary>
        /// Handles data-change callbacks from the subscription. These may arrive on another thread,
        /// so the call is re-posted to the UI thread with BeginInvoke before any control is
        /// touched.
        /// </summary>
        private void OnDataChanged(
            object Handle,
            object requestHandle,
            ItemValueResult[] values)
        {
            // BeginInvoke does not wait, so the callback thread is not blocked while the grid
            // updates.
            if (this.InvokeRequired)
            {
                DataChangedEventHandler dch = new DataChangedEventHandler(OnDataChanged);
                this.BeginInvoke(dch, new object[] { Handle, requestHandle, values });
                return;
            }

            try
            {
                if (m_Subscription == null)
                    return;

                // An empty callback switches the timer on and sets the read flag instead of
                // updating rows.
                if (values == null || values.Length == 0) 
                {
                    CheckTimer.Enabled = true;
                    m_bDoRead = true;
                    return;
                }

                // Values without a client handle are skipped.
                foreach (ItemValueResult vItem in values)
                {
                    if (vItem.ClientHandle != null) CheckValuesForDisplaying(vItem);
                }
                
                C1FG.AutoSizeCols();

            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V4) Exception: " + exception.Message);
            }


        }

        /// <summary>
        /// Finds the rows whose UserData equals the value's item name and writes value, quality
        /// text, time stamp and a row colour into them; a failed result shows error text instead.
        /// Every row is scanned, so duplicate names update each matching row.
        /// </summary>
        private void CheckValuesForDisplaying(ItemValueResult value)
        {
            for (int j = 1; j < C1FG.Rows.Count; j++)
            {
                string itemname = (string)C1FG.Rows[j].UserData;
                if (value.ItemName == itemname)
                {
                    // A good result updates columns 1, 3 and 4 and colours the row by its limit
                    // bits.
                    if (value.ResultID == ResultID.S_OK)
                    {
                        // Boolean values are shown as a check box in column 1, others as text
                        // through Opc.Convert.ToString.
                        if (((ItemValue)value).Value.GetType() == typeof(bool))
                        {
                            C1FG.SetCellCheck(j, 1, (bool)((ItemValue)value).Value ? C1.Win.C1FlexGrid.CheckEnum.Checked : C1.Win.C1FlexGrid.CheckEnum.Unchecked);
                        }
                        else
                        {
                            C1FG[j, 1] = Opc.Convert.ToString(((ItemValue)value).Value);
                        }

                        // Quality text is the quality bits, then the limit bits after a comma
                        // unless None, then non-zero vendor bits in hex, e.g. vendor bits 16
                        // append ", 10".
                        string szQuality = "";
                        if (((ItemValue)value).QualitySpecified)
                        {
                            szQuality += ((ItemValue)value).Quality.QualityBits.ToString();

                            if (((ItemValue)value).Quality.LimitBits != limitBits.None)
                            {
                                szQuality += ", ";
                                szQuality += ((ItemValue)value).Quality.LimitBits.ToString();
                            }
                            if (((ItemValue)value).Quality.VendorBits != 0)
                            {
                                szQuality += String.Format(", {0:X}", ((ItemValue)value).Quality.VendorBits);
                            }
                        }

                        C1FG[j, 3] = szQuality;
                        // Without a time stamp the column is cleared, so a stale time is not left
                        // behind.
                        C1FG[j, 4] = ((ItemValue)value).TimestampSpecified ? ((ItemValue)value).Timestamp.ToString() : "";

                        // Limit bits High and Low choose the colour; vendor bit 0x10 lifts High to
                        // HiHi and bit 0x20 lifts Low to LoLo, any other limit state gives the
                        // Standard style.
                        switch (((ItemValue)value).Quality.LimitBits)
                        {
                            case limitBits.High:
                                if ((((ItemValue)value).Quality.VendorBits & 0x10) == 0x10)
                                    C1FG.Rows[j].Style = C1FG.Styles["HiHi"]; //HiHi
                                else C1FG.Rows[j].Style = C1FG.Styles["Hi"]; //Hi
                                break;
                            case limitBits.Low:
                                if ((((ItemValue)value).Quality.VendorBits & 0x20) == 0x20)
                                    C1FG.Rows[j].Style = C1FG.Styles["LoLo"]; //LoLo
                                else C1FG.Rows[j].Style = C1FG.Styles["Lo"]; //Lo
                                break;
                            default:
                                C1FG.Rows[j].Style = C1FG.Styles["Standard"];  //Standard
                                break;
                        }
                    }
                    else
                    {
                        // On error the units column is overwritten and the time stamp column shows
                        // the error text, with the row in the ERROR colour; the error is also
                        // logged.
                        C1FG[j, 2] = "-----";
                        C1FG[j, 4] = OPCUTILS.GetErrorText(value.ResultID, m_Subscription);
                        C1FG.Rows[j].Style = C1FG.Styles["ERROR"];
                        DebugInfo.AddMessageToLogFile((short)MesageType.Error, ((ItemIdentifier)value).ItemName + " : " + OPCUTILS.GetErrorText(value.ResultID, m_Subscription));
                    }
                }
            }


        }


        /// <summary>
        /// Inside an MDI parent the form opens maximised to the parent's client area.
        /// </summary>
        private void Viewer_Load(object sender, System.EventArgs e)
        {
            if (MdiParent != null) 
            {
                MaximizedBounds = MdiParent.ClientRectangle;
                WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Handles the button of a new-value cell: opens the send-value dialog with the item's
        /// type, limits and decimals, and writes the accepted value. Only cells whose style carries
        /// a property array, as set up in InitDiagram for send types 0 and 1, open the dialog.
        /// </summary>
        private void C1FG_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            try
            {
                //Own dialog for setting the value
                C1.Win.C1FlexGrid.CellStyle style = C1FG.GetCellStyle(e.Row, e.Col);
                // A style without UserData throws here, which the catch below shows as a message.
                if (style.UserData.GetType() == typeof(Opc.Da.ItemProperty[]))
                {
                    Opc.Da.ItemProperty[] vitems = (Opc.Da.ItemProperty[])style.UserData;

                    object value = C1FG[e.Row, 1];
                    SendValueForm valForm = new SendValueForm(m_ConfigData, m_Res, m_CultureString);
                    Int16 nDecPlaces = 3;
                    // Decimal places default to 3 and come from property index 10 when the server
                    // returned it.
                    if (vitems.Length >= 11) nDecPlaces = System.Convert.ToInt16(vitems[10].Value);
                    string tag = System.Convert.ToString(C1FG[e.Row, 0]);
                    // The current measured value from column 1 is passed by ref as the dialog's
                    // start value and comes back as the chosen value; column 0 supplies the item's
                    // short name as the label.
                    if (valForm.ShowDialog(ref value, (System.Type)vitems[4].Value,
                            vitems[5].Value, vitems[6].Value, nDecPlaces, tag, 0, null, false, "--------") == DialogResult.OK)
                    {
                        C1FG[e.Row, e.Col] = value;
                        // Set before the cell is written while an editor is open, so the
                        // ValidateEdit that follows does not write the dialog value again.
                        bDontValidate = C1FG.Editor != null;
                        WriteItemValue(e.Row, e.Col, value, valForm.m_Username);
                    }
                }
            }

            catch (Exception exception)
            {
                MessageBox.Show (exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);	
            }
        }

        /// <summary>
        /// Clears the up-down flag once the editor text changes.
        /// </summary>
        private void C1FG_ChangeEdit(object sender, System.EventArgs e)
        {
            if (bUpDown) bUpDown = false;
        }

        /// <summary>
        /// Handles a choice from a drop-down: maps the chosen label to its stored value, asks for
        /// credentials when configured, writes the value and puts it into the cell. bDontValidate
        /// is set first so the ValidateEdit that follows does not write again.
        /// </summary>
        private void C1FG_ComboCloseUp(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            int row = e.Row;
            int col = e.Col;
            object value = C1FG[row, col];
            string szUsername = "..........";
            bDontValidate = true;

            C1.Win.C1FlexGrid.CellStyle style = C1FG.GetCellStyle(e.Row, e.Col);
            // Example: list "Off | On" with values {0, 1} and editor text "On" gives 1; text that
            // matches no label comes back unchanged.
            value = GetValueFromComboList(style.ComboList.Trim(), style.UserData, C1FG.Editor.Text);
            
            if (m_ConfigData.CnfData.SendVal != UserRights.None)
            {
                UserAndPasswordForm pwForm = new UserAndPasswordForm(m_CultureString);
                if (!pwForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData))
                {
                    // A refused or cancelled credential check cancels the close-up and writes
                    // nothing.
                    e.Cancel = true;
                    return;
                }
                szUsername = pwForm.m_Username;
            }
            WriteItemValue(row, col, value, szUsername);
            // The cell shows the mapped value after the write, not the label.
            C1FG[row, col] = value;
        }

        private void C1FG_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
        }

        /// <summary>
        /// Writes a value the user typed or ticked in the new-value column, unless bDontValidate
        /// says another path already wrote it. Typed input must parse to the item's data type and
        /// lie within its range; otherwise the edit is cancelled and the editor stays open.
        /// </summary>
        private void C1FG_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e)
        {
            try
            {
                // Consumes the one-shot flag, so only the edit directly after a numeric, combo or
                // dialog write is skipped.
                if (bDontValidate) 
                {
                    bDontValidate = false;
                    return;
                }
            
                int row = e.Row;
                int col = e.Col;
                string szUsername = "..........";
                object value = null;
                // A check-box edit writes the new checked state as a bool.
                if (e.Checkbox != C1.Win.C1FlexGrid.CheckEnum.None)
                {
                    value = e.Checkbox == C1.Win.C1FlexGrid.CheckEnum.Checked;
                    if (m_ConfigData.CnfData.SendVal != UserRights.None)
                    {
                        UserAndPasswordForm pwForm = new UserAndPasswordForm(m_CultureString);
                        if (!pwForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData))
                        {
                            e.Cancel = true;
                            return;
                        }
                        szUsername = pwForm.m_Username;
                    }
                    WriteItemValue(row, col, value, szUsername);
                }
                else
                {
                    // ValidateInput finds the item by the row's full name and returns the parsed
                    // value through value.
                    if(!ValidateInput(C1FG.Editor.Text, ref value, (string)C1FG.Rows[row].UserData)) 
                    {
                        e.Cancel = true;
                        return;
                    }
                    if(value != null)
                    {
                        // The editor text is replaced by the parsed value's own text, e.g. "007"
                        // for an Int32 item becomes "7".
                        C1FG.Editor.Text = value.ToString();

                        if (m_ConfigData.CnfData.SendVal != UserRights.None)
                        {
                            UserAndPasswordForm pwForm = new UserAndPasswordForm(m_CultureString);
                            if (!pwForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData))
                            {
                                e.Cancel = true;
                                return;
                            }
                            szUsername = pwForm.m_Username;
                        }
                        WriteItemValue(row, col, value, szUsername);
                    }
                }
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V8) Exception: " + exception.Message);
                MessageBox.Show(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Writes one value to the subscribed item whose name matches the row's UserData and
        /// reports the outcome: failures are logged and shown, successes are logged with value,
        /// item and user name. The loop does not stop at the first match, so every subscription
        /// entry with that name is written.
        /// </summary>
        private void WriteItemValue(int row, int col, object value, string szUsername)
        {
            try
            {
                // Folder rows carry no name and match no item, so nothing is written for them.
                string szItem = (string)C1FG.Rows[row].UserData;
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // Each match builds its own one-element write request carrying the handles of that
                // subscription item.
                for (int j = 0; j < m_Subscription.Items.Length; j++)
                {
                    if (szItem == ((ItemIdentifier)m_Subscription.Items[j]).ItemName)
                    {
                        Opc.Da.ItemValue[] itemValues = new ItemValue[1];
                        itemValues[0] = new ItemValue(szItem);
                        itemValues[0].ClientHandle = ((ItemIdentifier)m_Subscription.Items[j]).ClientHandle;
                        itemValues[0].ItemPath = ((ItemIdentifier)m_Subscription.Items[j]).ItemName;
                        itemValues[0].ServerHandle = ((ItemIdentifier)m_Subscription.Items[j]).ServerHandle;
                        // set the item value to write to.
                        itemValues[0].Value = value;
                        // write new value item in the server.
                        IdentifiedResult[] results = m_Subscription.Write(itemValues);
                        // An empty result array also counts as a failure; the result code is
                        // appended when one exists.
                        if (results.Length < 1 || results[0].ResultID != ResultID.S_OK)
                        {
                            string szText = m_Res.GetString("MSG_NOTWRITTEN");
                            if (results.Length > 0) szText += results[0].ResultID.ToString();
                            DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V8) : " + szText);
                            MessageBox.Show(szText, m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            // The success line is logged at warning level with the value, the item
                            // name and the user from the credential dialog or the placeholder
                            // name.
                            string szWritten = value.ToString() + " " + m_Res.GetString("WRITTEN_TO") + szItem;
                            szWritten += " " + m_Res.GetString("FROM_USER") + " " + szUsername;
                            DebugInfo.AddMessageToLogFile((short)MesageType.Warning, szWritten);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V5) Exception: " + exception.Message);
                MessageBox.Show(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally{ Cursor = System.Windows.Forms.Cursors.Default; }
        }

        /// <summary>
        /// Parses the editor text to the picked item's data type and checks it against the item's
        /// low and high limits, returning the parsed value through value. Example: float item with
        /// range 0 to 100: "12.5" gives 12.5 and true, "150" gives false. Any parse error is shown
        /// and yields false.
        /// </summary>
        private bool ValidateInput(string szValue, ref object value, string itemID)
        {
            try
            {
                // Empty text or a missing item name fails at once without a message.
                if (szValue == null || szValue.Trim() == "" || itemID == null || itemID.Trim() == "") return false;
                
                for (int j = 0; j < m_selItemsGroup1.Count; j++)
                {
                    // Indexes m_Properties by the picked item position, which m_selItemsGroup1
                    // shares with m_Properties.
                    if (itemID == ((ItemIdentifier)m_selItemsGroup1[j]).ItemName && m_Properties[j].GetType() == typeof(Opc.Da.ItemProperty[]))
                    {
                        Opc.Da.ItemProperty[] vitems = (Opc.Da.ItemProperty[])m_Properties[j];
                        System.Type dType = (System.Type)vitems[4].Value;
                        // Common numeric types use their own Parse, which follows the current
                        // culture's number format; other types go through Opc.Convert.ChangeType.
                        if (dType == typeof(float))
                            value = (object)float.Parse(szValue);
                        else if (dType == typeof(double))
                            value = (object)double.Parse(szValue);
                        else if (dType == typeof(byte))
                            value = (object)byte.Parse(szValue);
                        else if (dType == typeof(Int16))
                            value = (object)Int16.Parse(szValue);
                        else if (dType == typeof(Int32))
                            value = (object)Int32.Parse(szValue);
                        else if (dType == typeof(Int64))
                            value = (object)Int64.Parse(szValue);
                        else
                            value = (object)Opc.Convert.ChangeType(szValue, dType);

                        // A missing low or high limit leaves that side unbounded.
                        double dMin = vitems[5].Value != null ? System.Convert.ToDouble(vitems[5].Value) : Double.MinValue;
                        double dMax = vitems[6].Value != null ? System.Convert.ToDouble(vitems[6].Value) : Double.MaxValue;
                        // Both bounds are inclusive; a value that cannot convert to double throws
                        // and ends in the catch below.
                        if (System.Convert.ToDouble(value) >= dMin && System.Convert.ToDouble(value) <= dMax)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Turns send data such as "Off[0]|On[1]" into the list text "Off | On" and the values
        /// {ParseData("0"), ParseData("1")}, each label paired by index with its value. Returns
        /// true when at least one entry was parsed.
        /// </summary>
        private bool ParseDataForComboBox(string szData, System.Type DataType, ref string ComboItems, ref object[] ComboData)
        {
            try
            {
                // Empty send data leaves both outputs untouched and returns false.
                if(szData == null || szData.Trim() == "")
                {
                    return false;
                }
                // Each '|'-separated part is read as a label followed by its value in square
                // brackets.
                string[] values = szData.Split('|');

                if (values.Length > 0)
                {
                    int pos = 0;
                    int j = 0;
                    // Sized for every part, so when parts are skipped the trailing slots stay null
                    // while parsed entries stay at the front in list order.
                    ComboData = new object[values.Length];
                    ComboItems = "";

                    foreach (string szRange in values)
                    {
                        int istart = szRange.IndexOf("[");
                        int iend = szRange.IndexOf("]");
                        // istart must be above 0, so an entry needs a non-empty label before '[';
                        // "[5]" alone is skipped.
                        if (istart > 0 && iend > 0 && iend > istart)
                        {
                            // Separators go only between labels, so list positions match the
                            // indexes of ComboData.
                            if (ComboItems.Trim() != "") ComboItems += " | ";
                            ComboItems += szRange.Substring(0, istart);
                            string szValue = szRange.Substring(istart + 1, iend - istart - 1);
                            // The value text between the brackets is converted by UTILS.ParseData
                            // to the item's data type.
                            ComboData[j] = UTILS.ParseData(szValue, DataType, ref pos);
                            j++;
                        }
                    }
                    if (j > 0) return true;
                }
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V6) Exception: " + exception.Message + " : " + szData);
                MessageBox.Show(exception.Message + " : " + szData, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Returns the value stored at the position of the label that matches the cell text,
        /// comparing trimmed strings; with no match, or a non-string cell value, the cell value is
        /// returned unchanged.
        /// </summary>
        private object GetValueFromComboList(string comboList, object data, object cellValue)
        {
            object retval = cellValue;
            try
            {
                string[] values = comboList.Split('|');
                object[] comboData = new object[1];
                comboData[0] = 0;
                
                // A null cellValue throws here and the catch returns the cell value as it was.
                if (cellValue.GetType() != typeof(string)) return retval;

                // Without stored values the one-element default holds, so the first label maps to
                // 0.
                if(data != null) comboData = (object[])data;
                // The loop stops at the shorter of the two arrays, so labels without a stored
                // value never match.
                for (int j = 0; j < values.Length && j < comboData.Length; j++)
                {
                    if(values[j].Trim().CompareTo(((string)cellValue).Trim()) == 0)
                    {
                        retval = comboData[j];
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile((short)MesageType.Error, "(NI-V7) Exception: " + exception.Message);
	            MessageBox.Show( exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retval;
        }

        /// <summary>
        /// On a normal close the data-change handler is detached and the subscription cancelled so
        /// no callbacks reach the closed form.
        /// </summary>
        private void Viewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When the parent MDI form is closing, the close proceeds without the teardown below.
            if (e.CloseReason == CloseReason.MdiFormClosing)
            {
                e.Cancel = false;
                return;
            }
            // The subscription is dropped only when it still has a server.
            if (m_Subscription != null && m_Subscription.Server != null)
            {
                // A new delegate for the same method removes the earlier subscription, since
                // delegates compare by target and method.
                m_Subscription.DataChanged -= new Opc.Da.DataChangedEventHandler(OnDataChanged);
                m_Subscription.Server.CancelSubscription(m_Subscription);
                m_Subscription = null;
            }
        }

        private void CheckTimer_Tick(object sender, EventArgs e)
        {
            // The timer stays off while the tick runs and is turned back on at the end while a
            // subscription exists, so a slow rebuild cannot overlap the next tick.
            CheckTimer.Enabled = false;
            if (m_Subscription.Server != null)
            {
                if (m_bDoRead)
                {
                    m_bDoRead = false;
                }

            }
            else
            {
                // Without a server, every data row is marked not connected in the time stamp
                // column and coloured as an error before the table is rebuilt.
                m_bDoRead = false;
                for (int j = 1; j < C1FG.Rows.Count; j++)
                {
                    C1FG[j, 4] = Opc.Da.qualityBits.badNotConnected.ToString();
                    C1FG.Rows[j].Style = C1FG.Styles["ERROR"];
                }
                // Rebuilds from the stored selection, which cancels and recreates the subscription
                // against m_server.
                MakeViewerTable(m_selItems);
            }
            // The timer resumes only while a subscription exists.
            CheckTimer.Enabled = m_Subscription != null;
        }


    }
}
