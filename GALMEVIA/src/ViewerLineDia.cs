/*
 * Lets the user browse an OPC DA server's address space into a tree, subscribe to the items under
 * a double-clicked node, show their live values in a grid and plot them as lines on a time-based
 * chart. Show walks the whole address space through recursive Browse calls and prunes branches
 * without items. A double-click fills two index-aligned lists, item identifiers and property
 * arrays, and MakeViewerTable builds one subscription from them, after which InitDiagram lays out
 * the grid and InitLineDiagram creates one chart series per item. OnDataChanged moves each server
 * update onto the UI thread and routes it to both views. Grid edits, combo picks, up-down changes
 * and the value dialog all end in WriteItemValue, after a user prompt when the configuration asks
 * for one.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Drawing2D;

using C1.Win.C1Chart;

namespace GALMEVIA
{
	/// <summary>
	/// Summary description for ViewerLineDia.
	/// </summary>
	internal class ViewerLineDia : System.Windows.Forms.Form
	{
		#region Name Constants
		private const string cInfoLabel = "FloatingInfo";
		#endregion

		#region CONSTANTS
		private const float hole_value = 3.4028235e38f;
		#endregion
		#region CLASS MEMBERS
		/// <summary>
		/// Replaced by the constructor argument; passed on to every UserAndPasswordForm and
		/// SendValueForm this form opens.
		/// </summary>
		string m_CultureString = "de";
		/// <summary>
		/// Object shown in the property grid while the line-properties radio button is checked; it
		/// is rebuilt for the checked entry of lineSelect.
		/// </summary>
		TordeVel.LineDiagramClass m_LineProperty;
		/// <summary>
		/// Object shown in the property grid in general mode; it wraps LineChart itself.
		/// </summary>
		GeneralChartPropertyClass m_ChartProperty;
		/// <summary>
		/// Supplies the send-value prompt level (CnfData.SendVal), the per-line styles
		/// (SingleLines) and the chart look (LineChartData).
		/// </summary>
		private TordeVel.MSICONFIGSTRUCT	m_ConfigData;
		private TordeVel.PELRAVELResources m_Res;
		/// <summary>
		/// The single live subscription. MakeViewerTable replaces it, FormClosing cancels it, and a
		/// null value makes OnDataChanged ignore late callbacks.
		/// </summary>
		Opc.Da.Subscription m_Subscription;
		/// <summary>
		/// One-slot array whose slot 0 is pointed at m_selItemsGroup1 before each rebuild, because
		/// the OPCUTILS helpers take an array of item lists.
		/// </summary>
		private ArrayList[] m_selItems = new ArrayList[1];
		/// <summary>
		/// ItemIdentifiers picked by the last double-click. Position ii here and position ii in
		/// m_Properties describe the same item.
		/// </summary>
		private ArrayList m_selItemsGroup1 = new ArrayList();
		private NumericUpDown NumUpDown = new NumericUpDown();
		/// <summary>
		/// One ItemProperty[] per picked item. Code reads entries by position in the order of
		/// m_filters.PropertyIDs: 0 description, 1 units, 2 access rights, 3 scan rate, 4 data
		/// type, 5 low limit, 6 high limit, and for the extended set 7 viewer visibility, 8 send
		/// type, 9 send data, 10 decimals.
		/// </summary>
		ArrayList m_Properties = new ArrayList();
		/// <summary>
		/// Per-series text "name = value timestamp". Group0 series use their own index; Group1
		/// series are offset by the Group0 count.
		/// </summary>
		ArrayList valueText = new ArrayList();
		/// <summary>
		/// Series objects created in InitLineDiagram; HighlightObject reads their line colors.
		/// </summary>
		ArrayList chartData = new ArrayList();
		/// <summary>
		/// Stack of ZOOM axis snapshots; Transform pushes, the unzoom commands and a right-click
		/// pop.
		/// </summary>
		ArrayList ZoomData = new ArrayList();
		/// <summary>
		/// Set to the current time whenever the value marker finds a value for a line.
		/// </summary>
		DateTime dtLineMoved = DateTime.Now;
		/// <summary>
		/// Raised by num_ValueChanged and lowered by the next ChangeEdit event.
		/// </summary>
		private bool bUpDown;
		/// <summary>
		/// One-shot flag: the next ValidateEdit clears it and returns without writing, because the
		/// up-down, combo or dialog path has already written the value.
		/// </summary>
		private bool bDontValidate;
		/// <summary>
		/// Filled by GetMaxCharacter and used as PadRight width so the "=" signs of all lines
		/// align.
		/// </summary>
		private int m_maxChar; // maximale Laenge eines Itemnamens
		private System.Collections.Hashtable m_NoDecimals = new System.Collections.Hashtable();
		/// <summary>
		/// Width of the visible time window in seconds; 900 matches the default branch of
		/// timeCB_TextChanged.
		/// </summary>
		private int nDisplayTime = 900;
		internal int UpdateRate = 1000;
		internal int DisplayIntv = 10000;
		#endregion
		
		#region DisplayMode
				internal short m_DiagramMode;
		#endregion
		
		#region Browse_Members
		/// <summary>
		/// Set by Show or Initialize; every browse and the subscription creation go through it.
		/// </summary>
		private Opc.Da.Server m_server = null;
		/// <summary>
		/// Built in Show and reused by every recursive Browse call, so Show must run before any
		/// browsing.
		/// </summary>
		private Opc.Da.BrowseFilters m_filters = null;
		#endregion

		#region Controls
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer CheckTimer;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		internal C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		internal C1.Win.C1Chart.C1Chart LineChart;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox timeCB;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem ShowPropMI;
		private System.Windows.Forms.ToolStripMenuItem DontShowPropMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem Unzoom1MI;
		private System.Windows.Forms.ToolStripMenuItem UnzoomAllMI;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton propertyLineRBTN;
		private System.Windows.Forms.RadioButton propertyGeneralRBTN;
		private System.Windows.Forms.TreeView itemTV;
		private System.Windows.Forms.CheckedListBox lineSelect;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		#endregion
		
		/// <summary>
		/// Stores configuration and resources, builds the controls, then starts in tree mode with
		/// the general chart properties selected. The chart's context menu and both unzoom items
		/// stay off until a line diagram exists.
		/// </summary>
		internal ViewerLineDia(TordeVel.MSICONFIGSTRUCT ConfigData, TordeVel.PELRAVELResources Res,
			string szCultureString)
		{
			this.m_CultureString = szCultureString;
			m_Res = Res;
			m_ConfigData = ConfigData;
		
			InitializeComponent();
			// Localizes form texts and menu items only when a resource object was given.
			if(m_Res != null)
			{
				m_Res.ChangeTextInForm(this);
				ChangeContextMenu();
			}
			this.m_ChartProperty = new GeneralChartPropertyClass(this.LineChart);
			this.propertyGrid1.SelectedObject = this.m_ChartProperty;
			this.lineSelect.Visible = false;

			this.DontShowProperties();
			// InitLineDiagram reattaches the menu once at least one series exists.
			this.LineChart.ContextMenuStrip = null;
			this.Unzoom1MI.Enabled = false;
			this.UnzoomAllMI.Enabled = false;

		}

		/// <summary>
		/// Menu item texts come from resource keys named like the items.
		/// </summary>
		private void ChangeContextMenu()
		{
			this.Unzoom1MI.Text = m_Res.GetString("Unzoom1MI");
			this.UnzoomAllMI.Text = m_Res.GetString("UnzoomAllMI");
			this.ShowPropMI.Text = m_Res.GetString("ShowPropMI");
			this.DontShowPropMI.Text = m_Res.GetString("DontShowPropMI");
		}
		#region BROWSE_ITEMS
		/// <summary>
		/// Entry point that fills the tree and shows the form. A null server only shows a message;
		/// the form is not shown and the finally block still restores the cursor. Form texts are
		/// localized again with a resource object for szCulture, the filters are set up, the whole
		/// address space is browsed and pruned, old series are dropped and the configured chart
		/// look is applied.
		/// </summary>
		internal void Show(Opc.Da.Server server, string szCulture)
		{
			try 
			{
				if ( server == null) 
				{
					System.Windows.Forms.MessageBox.Show(m_Res.GetString("MSG_NO_SERVER")
						,m_Res.GetString("MSG_INFO")
						,System.Windows.Forms.MessageBoxButtons.OK
						,System.Windows.Forms.MessageBoxIcon.Exclamation);
					return;
				}


				this.Cursor = Cursors.WaitCursor;
				TordeVel.PELRAVELResources Res;
				Res = new TordeVel.PELRAVELResources(szCulture);
				Res.ChangeTextInForm(this);


				m_server = server;
            
				m_filters = new Opc.Da.BrowseFilters();
				// Only the listed PropertyIDs are returned, each with its value, which fixes the
				// positions that m_Properties is read by.
				m_filters.ReturnAllProperties = false;
				m_filters.ReturnPropertyValues = true;
                // A server whose name contains this text gets the eleven-property set and a vendor
                // filter. Entries 7 to 10 exist only here, so code reading ip[8], ip[9] or ip[10]
                // checks the array length first.
                if(m_server.Name.IndexOf("PELRAVEL.MSIOPCServer") != -1)
                {
					m_filters.PropertyIDs = new Opc.Da.PropertyID[]{ Opc.Da.Property.DESCRIPTION,
                        Opc.Da.Property.ENGINEERINGUINTS, Opc.Da.Property.ACCESSRIGHTS,
                        Opc.Da.Property.SCANRATE, Opc.Da.Property.DATATYPE, Opc.Da.Property.LOWEU, Opc.Da.Property.HIGHEU,
                        Opc.Da.Property.INVIEWERVISIBLE, Opc.Da.Property.VIEWERSENDTYPE, Opc.Da.Property.VIEWERSENDDATA
                        , Opc.Da.Property.NODECIMALS };
					m_filters.VendorFilter = "VIEWERITEMS";
                }
                else
                {
                    // Other servers get seven properties, so later code falls back to float type,
                    // input method 0 and three decimals.
                    m_filters.PropertyIDs = new Opc.Da.PropertyID[]{ Opc.Da.Property.DESCRIPTION,
                        Opc.Da.Property.ENGINEERINGUINTS, Opc.Da.Property.ACCESSRIGHTS,
                        Opc.Da.Property.SCANRATE, Opc.Da.Property.DATATYPE, Opc.Da.Property.LOWEU, Opc.Da.Property.HIGHEU
                        };
                }
                
				// initialize the item tree.
				itemTV.Nodes.Clear();
				// The root node carries no Tag; IsBrowseElementNode is false for it and Browse
				// starts at the server root.
				itemTV.Nodes.Add(m_server.Name);

				// get the root.
				TreeNode node = itemTV.Nodes[0];
            
				// fetch all of the item id's accessible from this branch.
				Browse(node);

				// remove all branches that have no leaf nodes.
				for(int ii = node.Nodes.Count-1;ii >= 0;ii--)
				{
					// The loop runs backwards so Remove does not shift nodes not yet visited;
					// NodeHasItems also prunes empty branches deeper down.
					if (NodeHasItems(node.Nodes[ii]) == false)
					{
						node.Nodes[ii].Remove();
					}            
				}

				// Both chart groups are emptied so series from an earlier server or selection do
				// not stay on screen.
				LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
				LineChart.ChartGroups.Group1.ChartData.SeriesList.Clear();
				SetChartParameters();
				// Calls the parameterless Form.Show, not this overload.
				this.Show();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Browses the address space and saves the id's for all objects that provide access to data.
		/// </summary>
		private void Browse(TreeNode node)
		{
			// A tagged node is browsed under its own item path; the untagged root is browsed with
			// a null branch, meaning the server root. Children, including the placeholder, are
			// cleared first, then each returned element is added and branches recurse, so the
			// whole subtree is read at once. An exception is logged and shown inside the call that
			// raised it, so a failing branch does not stop its siblings.
			try
			{
				Opc.ItemIdentifier branch = null;

				// check if a browse operation has already started.
				if (node.Tag != null && node.Tag.GetType() == typeof(Opc.Da.BrowseElement))
				{
					Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Tag;
					branch = new Opc.ItemIdentifier(element.ItemPath, element.ItemName);
				}
				node.Nodes.Clear();

				// browse objects.
				Opc.Da.BrowsePosition position = null;

				Opc.Da.BrowseElement[] elements = m_server.Browse(branch, m_filters, out position);

				// check if no elements were found.
				if (elements != null)
				{
					TreeNode current = new TreeNode();
					foreach (Opc.Da.BrowseElement element in elements)
					{
						// add element.
						current = AddBrowseElement(node, element);

						// recursively browse subordinate elements.
						if (element.HasChildren)
						{
							// Recursion replaces the placeholder child that AddBrowseElement just
							// created.
							Browse(current);
						}
					}
				}
			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
										1,"(NI-VL2) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		#endregion

		#region EVENT_HANDLERS		
		/// <summary>
		/// Initializes the viewer with the given server.
		/// </summary>
		internal void Initialize(Opc.Da.Server server)
		{
            // Sets the server and shows the form with an empty tree; unlike Show(server, culture)
            // it does not browse and leaves m_filters untouched.
            if(server == null)
            {
                System.Windows.Forms.MessageBox.Show(m_Res.GetString("MSG_NO_SERVER")
					,m_Res.GetString("MSG_INFO")
					,System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
				
            m_server = server;
            Opc.Da.BrowseFilters defaultFilters = null;
				
			defaultFilters = new Opc.Da.BrowseFilters();
			defaultFilters.ReturnAllProperties = true;
			defaultFilters.ReturnPropertyValues = true;

			this.Show();
			// initialize the item tree.
			itemTV.Nodes.Clear();				
		}

		/// <summary>
		/// Passes the newly selected node to PickCheckPopUpMenu.
		/// </summary>
		private void itemTV_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode node = itemTV.SelectedNode;
			PickCheckPopUpMenu(node);
		}
		
		private void itemTV_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
			TreeNode node = e.Node;

			// An empty-text first child is the placeholder from AddBrowseElement and marks a
			// branch not yet browsed.
			if(IsBrowseElementNode(node) && node.Nodes.Count >= 1 && node.Nodes[0].Text == "")
			{
				Browse(node);
			}
		}

		/// <summary>
		/// Event handler for TreeView Double Click.
		/// First, erase old items from ViewerList, after that, add new items
		/// </summary>
		private void itemTV_DoubleClick(object sender, System.EventArgs e)
		{
			// Replaces the current selection with every item under the clicked node, or with the
			// node itself when it has no children. Both lists are cleared together so they stay
			// aligned, then slot 0 is pointed at the fresh list and the grid and chart are
			// rebuilt.
			TreeNode node = itemTV.SelectedNode;
			if (node != null)
			{
				m_selItemsGroup1.Clear();
				m_Properties.Clear();				
				if(node.Nodes != null && node.Nodes.Count > 0)
				{
					foreach(TreeNode nodeCh in node.Nodes)
					{
						PickNode(nodeCh);
					}
				}
				else
					PickNode(node); // node structure

				m_selItems[0] = m_selItemsGroup1;
				this.MakeViewerTable(m_selItems);
			}
		}

		/// <summary>
		/// Sets the form's dialog result.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		#endregion
        
		/// <summary>
		/// Returns true if the node is refers to a BrowseElement object.
		/// </summary>
		private bool IsBrowseElementNode(TreeNode node)
		{
			// An exact type comparison, so only a BrowseElement tag counts, not a derived type.
			if (node == null || node.Tag == null)
			{
				return false;
			}

			return node.Tag.GetType() == typeof(Opc.Da.BrowseElement);
		}

		/// <summary>
		/// Adds a browse element to the tree.
		/// </summary>
		private TreeNode AddBrowseElement(TreeNode parent, Opc.Da.BrowseElement element)
		{
			// create the node new node for the element.
			TreeNode child = new TreeNode(element.Name);
			// The tag keeps the element for later Browse, PickNode and NodeHasItems calls.
			child.Tag = element;

			// check if additional nodes need to be filled in.
			if (element.HasChildren)
			{
				// An empty child makes the tree show an expand sign and is the marker
				// itemTV_BeforeExpand looks for.
				child.Nodes.Add(new TreeNode());
			}

			// add to the tree.
			int index = parent.Nodes.Add(child);

			// return the parent.
			if (index >= 0) return parent.Nodes[index];
			// Falls back to the parent when Add reports a negative index.
			return parent;
		}

		/// <summary>
		/// Depth-first collector. An item element adds its identifier and its property array in one
		/// step, keeping the two lists aligned; a non-item element recurses into its children.
		/// Untagged nodes such as the root or a placeholder add nothing.
		/// </summary>
		private void PickNode(TreeNode node)
		{
			if (node != null)
			{
				// check if branch has already been browsed.
				if (IsBrowseElementNode(node))
				{					
					Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Tag;
					if(element.IsItem == true)
					{
						Opc.ItemIdentifier item = new Opc.ItemIdentifier(element.ItemPath, element.ItemName);
						if (item != null)
						{
							m_selItemsGroup1.Add(item);
							m_Properties.Add(element.Properties);
						}
					}
					else // has child items, search/make whole chain of the rot
					{
						foreach(TreeNode nodeCh in node.Nodes)
						{
							PickNode(nodeCh);
						}
					}
				}                                
			}

		}

		/// <summary>
		/// Returns true of the node has any items which can be checked.
		/// </summary>
		private bool NodeHasItems(TreeNode node)
		{
			// Returns true for an item node. For a branch it removes every child subtree that has
			// no items and returns whether any child stayed. Untagged nodes return false, so their
			// parent removes them; a branch whose browse returned nothing also returns false.
			bool bRet = false;
			if(node != null)
			{
				// check if root is selected or a branch has already been browsed.
				if (IsBrowseElementNode(node) )
				{
					// check if a item node was encountered.
					Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Tag;
					if(element.IsItem == true)
					{
						Opc.ItemIdentifier item = new Opc.ItemIdentifier(element.ItemPath, element.ItemName);
						if (item != null)
						{
							return true;
						}
					}
					else
					{
						for(int ii = node.Nodes.Count-1;ii >= 0;ii--)
						{
							if (NodeHasItems(node.Nodes[ii]) == false)
							{
								node.Nodes[ii].Remove();
							}
							else
								bRet = true;
						}
						return bRet;
					}
				}
				else
				{
					return false; 
				}
			}
			return false;
		}

		private void PickCheckPopUpMenu(TreeNode node)
		{
			if(node != null)
			{
				// check if whole item structure contaied in node (i.g. no need to expand)
				if(node.Nodes.Count >= 1 && node.Nodes[0].Text != "")
				{
					if (IsBrowseElementNode(node.Nodes[0]))
					{							
						Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Nodes[0].Tag;
					}
				}
				else if(node.Nodes.Count < 1 && IsBrowseElementNode(node))
				{							
					Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Tag;
				}				
			}
		}
		
		#region  MakeTable
		/// <summary>
		/// Picks the smallest positive scan rate among the picked items, replaces the old
		/// subscription, clears the grid, subscribes the items and reports each item the server
		/// refused. Grid, chart and the DataChanged handler are set up only when at least one item
		/// was accepted.
		/// </summary>
		private void MakeViewerTable(System.Collections.ArrayList[] SelectedItems)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// The return still runs the finally block, so the cursor is restored.
				if(SelectedItems == null || SelectedItems.Length < 1)
					return;
                
				// search for the smallest update rate
				int updateRate = Int32.MaxValue;
				int séérateTemp;
				// Example: scan rates 1000, 0 and 250 give 250; zero or negative rates are
				// skipped, and when none qualify the rate becomes 5000 ms.
				foreach(Opc.Da.ItemProperty[] ip in m_Properties)
				{
					if(ip.Length >= 4)
					{
						// Entry 3 is the scan rate in the PropertyIDs order.
						séérateTemp = Convert.ToInt32(ip[3].Value);
						if(séérateTemp > 0 && séérateTemp < updateRate)
						{
							updateRate =séérateTemp; 
						}
					}
				}
				if(updateRate == Int32.MaxValue)
					updateRate = 5000;
                
				// The old subscription is cancelled before a new one is created.
				if(m_Subscription != null && m_Subscription.Server != null)
				{
					m_Subscription.Server.CancelSubscription(m_Subscription);
					m_Subscription = null;
				}

				C1FG.Clear();

				// The caller passes m_selItems, so creation here and AddItemsToSubscription below
				// see the same list.
				m_Subscription = TordeVel.OPCUTILS.CreateSubscription(m_server, updateRate, 
					SelectedItems, false, null);

				if (m_Subscription != null)
				{
					Opc.Da.ItemResult[] results = TordeVel.OPCUTILS.AddItemsToSubscription(m_Subscription, m_selItems);

					// check for error.					
					for (int ii = 0; ii < results.Length; ii++)
					{                        
						// One log line and one message box per refused item.
						if (results[ii].ResultID != Opc.ResultID.S_OK)
						{                            
							string errorMessage = results[ii].ItemName + " : " +
								TordeVel.OPCUTILS.GetErrorText(results[ii].ResultID, m_Subscription);
							TordeVel.DebugInfo.AddMessageToLogFile(1,errorMessage);
							System.Windows.Forms.MessageBox.Show(errorMessage, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}

					// Only accepted items are in Items, and both the grid rows and the chart
					// series are built from these.
					if (m_Subscription.Items != null && m_Subscription.Items.Length > 0)
					{
						//ViewerListObjFG Display
						this.InitDiagram();
						this.InitLineDiagram();
						// The handler is attached after the rows and series exist, so the first
						// callback finds a target for each value.
						m_Subscription.DataChanged += new Opc.Da.DataChangedEventHandler(OnDataChanged);
					}
					else
						m_server.CancelSubscription(m_Subscription);
				}//if != null
			}//try
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-VL1) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Builds an eight-column grid: a header row, group rows for the folder parts of the item
		/// names, and one data row per subscribed item whose UserData holds the full item name.
		/// When the property list matches the item count it also fills units, description and
		/// range, and picks the write editor for column 5.
		/// </summary>
		private void InitDiagram()
		{
			if (m_Subscription == null)
				return;

			try
			{
				int ii = 0;
				int slash = -1;

				// Columns are addressed by number elsewhere: 1 value, 2 units, 3 quality, 4
				// timestamp and 5 new value in the update and edit handlers.
				C1FG.Cols.Count = 8;
				C1FG.Rows.Count = 1;
				C1FG.Cols.Fixed = 0;
				C1FG.Rows.Fixed = 1;
				C1FG.AllowEditing = true;

				// collumn 0 : short Names
				C1FG[0,0] = m_Res.GetString("NAME");
				C1FG.Cols[0].AllowEditing = false;
			
				// collumn 1 : values
				C1FG[0,1] = m_Res.GetString("MEASVAL");
				C1FG.Cols[1].AllowEditing = false;

				// collumn 2 : engineering units
				C1FG[0,2] = m_Res.GetString("EU");
				C1FG.Cols[2].AllowEditing = false;
			
				// collumn 3 : Qualitiy
				C1FG[0,3] = m_Res.GetString("QUALITY");
				C1FG.Cols[3].AllowEditing = false;

				// collumn 4 : timestamp
				C1FG[0,4] = m_Res.GetString("DATTIM");
				C1FG.Cols[4].AllowEditing = false;

				// collumn 5 : value to write
				C1FG[0,5] = m_Res.GetString("NEWVALUE");
				C1FG.Cols[5].AllowEditing = true;

                //Collumn 6: Range for write
                C1FG[0, 6] = m_Res.GetString("RANGE");
                C1FG.Cols[6].AllowEditing = false;
                // collumn 7 : description
				C1FG[0,7] = m_Res.GetString("DESCR");
				C1FG.Cols[7].AllowEditing = false;

				C1FG.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.Always;

		
				C1.Win.C1FlexGrid.CellStyle cs = C1FG.Styles.Normal;

				//Style for task column
				C1.Win.C1FlexGrid.CellStyle csTask = C1FG.Styles.Add("SourceNode");
				// Style for tasks
				csTask.BackColor = System.Drawing.Color.LightGray;
				// Group rows use this bold, light-gray style.
				csTask.Font = new System.Drawing.Font(C1FG.Font, FontStyle.Bold);
				// Column 0 holds the outline tree, and node rows may merge their cells.
				C1FG.Tree.Column = 0;
				C1FG.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.Complete;
				C1FG.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Nodes;

				cs = C1FG.Styles.Add("BOOL");
				cs.ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;

				// Style for read only cells
				cs = C1FG.Styles.Add("NOTWRITE");
				// Marks column 5 of rows that cannot be written.
				cs.BackColor = Color.LightYellow;
				C1FG.Col = 0;
	
				// first load the SourceNodes
				string[] myStr = new string[1];
				// The previous path starts as a single null, so every folder of the first item
				// differs from it and gets a group row.
				myStr[0]=null;
				string[] myStrOld = myStr;

				foreach(Opc.Da.Item di in m_Subscription.Items)
				{
					string szName = di.ItemName;
					// Every '/'-separated part except the last is a folder. Example: "A/B/x" adds
					// groups A (level 0) and B (level 1) and row x; then "A/B/y" matches both and
					// adds only row y; then "A/C/z" adds group C at level 1 and row z. Each level
					// is compared only with the same level of the immediately preceding name.
					myStr = szName.Split('/');
					int iLength = 0;
					foreach(string str in myStr)
					{
						//if not last node
						if(iLength < myStr.Length-1)
						{
							//if (count of myStr) >= (count of myStrOld)
							if(iLength >= myStrOld.Length)
							{
								this.MakeNode(str, iLength);
							}
							else if(str != myStrOld[iLength])
							{
								this.MakeNode(str, iLength);
							}
						}
						iLength++;
					}
					myStrOld = myStr;

					// insert a item data object.
					C1FG.Rows.Add();
					ii = C1FG.Rows.Count - 1;
					// The full item name in UserData is the key that links a row to incoming
					// values, writes and validation.
					C1FG.Rows[ii].UserData = di.ItemName;
					// Column 0 shows only the part after the last '/'.
					slash = di.ItemName.LastIndexOf("/");
					if(slash != -1)
						C1FG[ii, 0] = di.ItemName.Substring(slash+1);
					else
						C1FG[ii, 0] = di.ItemName;
				}

				// now load the values and properties
				if(m_Properties.Count > 0 && m_Properties.Count == m_Subscription.Items.Length)
				{
					int count = 0;
					foreach(Opc.Da.ItemProperty[] ip in m_Properties)
					{
						for(int jj = 1; jj < C1FG.Rows.Count; jj++)
						{
							string szUserData =  (string) C1FG.Rows[jj].UserData;
							// count walks m_Subscription.Items in step with m_Properties, so both
							// are taken to be in the same order.
							if((szUserData != null) && (szUserData == m_Subscription.Items[count].ItemName))
							{
								C1FG[jj,7] = ip[0].Value; //Description
								C1FG[jj,2] = ip[1].Value; //Eng. Units
								// Writable or read-writable items get an editor in column 5; all
								// others are styled read-only.
								if(ip[2].Value != null && (
                                    (Opc.Da.accessRights)(ip[2].Value) == Opc.Da.accessRights.readWritable
                                    || (Opc.Da.accessRights)(ip[2].Value) == Opc.Da.accessRights.writable))
								{
									// Defaults used with the short property set: float type, input
									// method 0, no write range.
									Type itemType = typeof(float);
									int inputMethod = 0;
									string writeRange = "";
									if(ip.Length > 4)
										itemType = (Type)ip[4].Value;
									if(ip.Length > 8)
										inputMethod = (int)ip[8].Value;
									if(ip.Length > 9)
										writeRange = (string)ip[9].Value;
									if(itemType == typeof(bool))
										C1FG.SetCellStyle(jj, 1, C1FG.Styles["BOOL"]);
									
									// Method 0: a bool gets a checkbox; anything else gets a "..."
									// button whose style carries the property array for
									// C1FG_CellButtonClick.
									if(inputMethod == 0)
									{
										if(itemType == typeof(bool))
										{
											C1FG.SetCellStyle(jj,5,C1FG.Styles["BOOL"]);
											C1FG.SetCellCheck(jj, 5, C1.Win.C1FlexGrid.CheckEnum.Unchecked);										
										}
										else
										{
											cs = C1FG.Styles.Add("BUTTON" + jj.ToString());
											cs.ComboList = "...";
											cs.UserData = ip;
											C1FG.SetCellStyle(jj,5,cs);
										}
									}
									else if(inputMethod == 1)
									{
										// Method 1 differs from method 0 only in the leading '|'
										// of the combo list.
										cs = C1FG.Styles.Add("BUTTON" + jj.ToString());
										cs.ComboList = "|...";
										cs.UserData = ip;
										C1FG.SetCellStyle(jj,5,cs);
									}
									else if(inputMethod == 2)
									{
										// Method 2: a NumericUpDown editor per row, bounded by the
										// low and high limits or by the decimal range when a limit
										// is missing. ParseData turns the write range into the
										// step and sets the decimal places through the ref
										// argument.
										C1.Win.C1FlexGrid.CellStyle edit = C1FG.Styles.Add("Editor" + jj.ToString());
                                        NumericUpDown num = new NumericUpDown();

										num.Minimum = ip[5].Value != null ? Convert.ToDecimal(ip[5].Value) : decimal.MinValue;
										num.Maximum = ip[6].Value != null ? Convert.ToDecimal(ip[6].Value) : decimal.MaxValue;
										int no = num.DecimalPlaces;
										num.Increment = TordeVel.UTILS.ParseData(writeRange,itemType,ref no);
										num.DecimalPlaces = no;
										num.ValueChanged  += new EventHandler(num_ValueChanged);
										edit.Editor = num;
										C1FG.SetCellStyle(jj,5,edit);
									}
									else if(inputMethod == 3)
									{
										// Method 3: a drop-down built from the write range,
										// display texts in ComboList and the matching values by
										// position in UserData. If parsing fails the style has no
										// list.
										C1.Win.C1FlexGrid.CellStyle special = C1FG.Styles.Add("COMBOBOX" + jj.ToString());
										string szComboItems=null;
										object[] comboData = new object[1];
										if(this.ParseDataForComboBox(writeRange, itemType, ref szComboItems, ref comboData))
										{
											special.ComboList = szComboItems;
											special.UserData = comboData;
										}
										C1FG.SetCellStyle(jj,5,special);
									}
									else
									{
										// Any other input method makes the row read-only.
										C1FG.SetCellStyle(jj,5,C1FG.Styles["NOTWRITE"]);
										C1FG.Rows[jj].AllowEditing = false;
									}
								}
								else
								{
									C1FG.SetCellStyle(jj,5,C1FG.Styles["NOTWRITE"]);
									C1FG.Rows[jj].AllowEditing = false;
								}

                                // Column 6 reads "low ... high", with a side left empty when its
                                // limit is missing; limits 0 and 100 give "0 ... 100".
                                string strRange1 = "";
                                string strRange2= "";
                                if(ip[5].Value != null)
                                    strRange1 = (ip[5].Value).ToString();
                                if(ip[6].Value != null)
                                    strRange2 = (ip[6].Value).ToString();
								C1FG[jj,6] = (strRange1 + " ... " + strRange2);
							}
						}
						count++;
					}
				}
				// Row styles chosen by CheckValuesForDisplaying from the limit bits of each
				// update.
				cs = C1FG.Styles.Add("Standard");
				cs.BackColor = System.Drawing.Color.White;
				cs = C1FG.Styles.Add("HiHi");
				cs.BackColor = Color.Red;
				cs = C1FG.Styles.Add("Hi");
				cs.BackColor = Color.OrangeRed;
				cs = C1FG.Styles.Add("Lo");
				cs.BackColor = Color.LightBlue;
				cs = C1FG.Styles.Add("LoLo");
				cs.BackColor = Color.Blue;

				// adjust the size of the columns.
				C1FG.AutoSizeCols();
				}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-VL3) Exception: " + exc.Message);
                System.Windows.Forms.MessageBox.Show(exc.Message,
                    "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sets the Y range from the item limits and the X range from now across nDisplayTime,
		/// clears the series, adds one movable marker on the X axis and creates one Group0 series
		/// per subscribed item, labelled with its full name and styled from SingleLines. The
		/// context menu is attached when at least one series was made.
		/// </summary>
		private void InitLineDiagram()
		{
			if ( m_Subscription == null)
				return;

			try
			{
				int ii = 0;
				this.LineChart.ContextMenuStrip = null;
				// get the value range.
				double maxValue = Double.MaxValue;
				double minValue = Double.MinValue;
				double newValue;
				// maxValue ends as the smallest low limit (entry 5) and minValue as the largest
				// high limit (entry 6). Ranges 0..100 and -10..50 give maxValue -10 and minValue
				// 100, so the Y axis spans -10 to 100; without any limits it spans 0 to 100.
				foreach(Opc.Da.ItemProperty[] ip in m_Properties)
				{
					if(ip.Length >= 6)
					{
						newValue = Double.MaxValue;
						if(ip[5].Value != null)
							newValue = (double)(ip[5].Value);
						maxValue = newValue < maxValue ? newValue:maxValue;
						newValue = Double.MinValue;
						if(ip[6].Value != null)
							newValue = (double)(ip[6].Value);
						minValue = newValue > minValue ? newValue:minValue;
					}
				}
				if(maxValue == Double.MaxValue)
					maxValue = 0;
				if(minValue == Double.MinValue)
					minValue = 100;

				this.LineChart.ChartArea.AxisX.AnnoFormat = FormatEnum.GeneralDateTime;
				// get actual time
				DateTime dtMax = DateTime.Now;
				double dtOAMax = dtMax.ToOADate();
				// dtOAMax is now and dtOAMin is now plus the window, so with 900 s the X axis runs
				// from now to fifteen minutes ahead.
				DateTime dtMin = dtMax.AddSeconds(nDisplayTime);
				double dtOAMin = dtMin.ToOADate();
				this.LineChart.ChartArea.AxisX.Min = dtOAMax;
				this.LineChart.ChartArea.AxisX.Max = dtOAMin;
				this.LineChart.ChartArea.AxisY.Min = maxValue;
				this.LineChart.ChartArea.AxisY.Max = minValue;
				this.LineChart.ChartArea.AxisY.AutoMin = false;
				this.LineChart.ChartArea.AxisY.AutoMax = false;
				this.LineChart.ChartArea.AxisY2.Min = maxValue;
				this.LineChart.ChartArea.AxisY2.Max = minValue;
				// The second Y axis scales itself.
				this.LineChart.ChartArea.AxisY2.AutoMin = true;
				this.LineChart.ChartArea.AxisY2.AutoMax = true;
				this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
				this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Clear();
				// Must run before the padding below.
				this.m_maxChar = GetMaxCharacter();
				this.LineChart.ChartArea.AxisX.ValueLabels.Clear();
				this.lineSelect.Items.Clear();
				this.LineChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Mixed;
				// The marker is ValueLabels[0]; ValueLabelChangedHandler, CheckTimeLine and
				// ResetTimeLine all use that index.
				ValueLabel valueLabel = this.LineChart.ChartArea.AxisX.ValueLabels.AddNewLabel();
				valueLabel.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
				valueLabel.Color = Color.Olive;
				valueLabel.GridLine = true;
				valueLabel.Moveable = true;
				valueLabel.NumericValue = this.LineChart.ChartArea.AxisX.Min;
				valueLabel.ValueChanged  += new EventHandler(ValueLabelChangedHandler);
				valueLabel.MarkerSize = 8;
				string szMsg = null;
				ii = 0;
                // Series index ii equals the item index and the lineSelect index, which
                // LineDiagramClass is built with.
                foreach (Opc.Da.Item da in this.m_Subscription.Items)
                {
                    chartData.Add(this.LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries());
                    LineChart.ChartGroups.Group0.ChartData.SeriesList[ii].Label = da.ItemName;

                    this.SetLineAttributs(0, ii, ii);

                    // Padding to the longest name keeps the "=" signs aligned.
                    szMsg = da.ItemName.PadRight(m_maxChar);
                    valueText.Add(szMsg + " = --------  ");
                    this.lineSelect.Items.Add("Line " + (ii + 1) + "(" + szMsg + ")");

                    ii += 1;
                }

				if(ii>0)
				{
					this.LineChart.ContextMenuStrip = this.contextMenuStrip1;
				}

			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-VL4) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",
					MessageBoxButtons.AbortRetryIgnore,MessageBoxIcon.Error);
			}
			// The form is maximized even when setup failed.
			this.WindowState = FormWindowState.Maximized;
		}
		#endregion
		/// <summary>
		/// Writes the new up-down value of the single selected cell as it changes. Both flags are
		/// raised first so the edit's later ValidateEdit does not write the value again. When
		/// SendVal is nonzero the user must sign in; a cancelled prompt writes nothing.
		/// </summary>
		private void num_ValueChanged(object sender, EventArgs e)
		{
			int iRow = C1FG.Selection.r1;
			int iCol = C1FG.Selection.c1;
			// Logged as the user when no sign-in is asked for.
			string szUsername = "..........";
			bUpDown = true;
			bDontValidate = true;
			if(iRow == C1FG.Selection.r2 && iCol == C1FG.Selection.c2 
				&& iRow > 0 && iRow < C1FG.Rows.Count)
			{
                C1.Win.C1FlexGrid.CellStyle cs = C1FG.GetCellStyle(iRow, iCol);
                // Only a cell whose editor is a NumericUpDown is written.
                if (cs.Editor.GetType() != typeof(NumericUpDown))
                    return;
                NumericUpDown num = (NumericUpDown) cs.Editor;
                Object val = num.Value;
                if (m_ConfigData.CnfData.SendVal != 0)
                {
                    TordeVel.UserAndPasswordForm uapForm = new TordeVel.UserAndPasswordForm(m_CultureString);
                    if (uapForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData) == false)
                        return;
                    szUsername = uapForm.m_Username;
                }

                this.WriteItemValue(iRow, iCol, val, szUsername);
            }
		}

		/// <summary>
		/// Appends a group row for szNode at the given outline level, shown in the SourceNode
		/// style.
		/// </summary>
		private void MakeNode(string szNode, int level)
		{
			int row = C1FG.Rows.Count;
			int col = 0;
			C1FG.Rows.Add();
			C1FG[row,col] = szNode;
			C1FG.Rows[row].IsNode = true;	
			C1FG.Rows[row].Node.Level = level;
			C1FG.SetCellStyle(row,col,C1FG.Styles["SourceNode"]);
			C1FG.Rows[row].Visible = true;		
		}


		/// <summary>
		/// Handles the data changed event.
		/// </summary>
		private void OnDataChanged(
			object subscriptionHandle,
			object requestHandle,
			Opc.Da.ItemValueResult[] values)
		{
			// Server callbacks arrive off the UI thread; BeginInvoke reposts the same arguments to
			// the UI thread and this call returns at once.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new Opc.Da.DataChangedEventHandler(this.OnDataChanged),
					new object[] { subscriptionHandle, requestHandle, values });
				return;
			}

			try
			{
				// The subscription may have been cancelled between the repost and its execution.
				if (m_Subscription == null)
					return;

                // Wird kein Wert empfangen oder der Sec Timer hat die outbuff gibt null ellement weiter
                //==> check ob was angekommen ist und aktiviert den Timer False die Anzeige auf "----"
                if (values == null || values.Length == 0)
                {
                    // An empty update starts CheckTimer and changes nothing else.
                    CheckTimer.Enabled = true;
                    return;
                }
				// display the results.
				foreach (Opc.Da.ItemValueResult result in values)
				{
					// check for error.
					if (result.ClientHandle == null)
						continue;
					// Each value goes to the grid and then to the chart.
					CheckValuesForDisplaying(result);
					CheckValuesForDisplayingLineDia(result);
				}
				// Column widths follow the new texts.
				C1FG.AutoSizeCols();
			} // end try
			catch (Exception e)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-V4) Exception: " + e.Message);
			}
		}
		
		/// <summary>
		/// Finds the row whose UserData equals the item name and fills value, quality and
		/// timestamp. A bool becomes a checkbox; anything else becomes text. The quality text joins
		/// the quality bits, the limit bits when not None and the vendor bits in hex. A failed read
		/// replaces units and timestamp with error text and logs it.
		/// </summary>
		private void CheckValuesForDisplaying(Opc.Da.ItemValueResult value)
		{
			for (int jj = 1; jj < C1FG.Rows.Count; jj++) // first line = Header
			{
				string szUserData =  (string) C1FG.Rows[jj].UserData;
				if (value.ItemName == szUserData)
				{
					if (value.ResultID == Opc.ResultID.S_OK)
					{
						// check for boolean. Format as "On/Off".
						if (value.Value.GetType() == typeof(bool))
						{
							C1FG.SetCellCheck(jj, 1, ((bool)value.Value) ?
								C1.Win.C1FlexGrid.CheckEnum.Checked : C1.Win.C1FlexGrid.CheckEnum.Unchecked);
						}
						else
						{
							C1FG[jj, 1] = Opc.Convert.ToString(value.Value);
						}

						string szQualVal = "";
						if(value.QualitySpecified == true)
						{
							szQualVal += value.Quality.QualityBits.ToString();
							if(value.Quality.LimitBits != Opc.Da.limitBits.None)
							{
								szQualVal += ", ";
								szQualVal += value.Quality.LimitBits.ToString();
							}
							if(value.Quality.VendorBits != 0)
							{
								// {0:X} prints hex, so vendor bits 48 read ", 30".
								szQualVal += String.Format(", {0:X}",value.Quality.VendorBits);
							}
						}
						C1FG[jj, 3] = szQualVal;
						C1FG[jj, 4] = value.TimestampSpecified ? value.Timestamp.ToString() : "";

						switch(value.Quality.LimitBits)
						{								
							case Opc.Da.limitBits.High:
                                // High limit with vendor bit 16 set picks HiHi, otherwise Hi; low
                                // limit with bit 32 picks LoLo, otherwise Lo. Vendor bits 0x30 on
                                // a High value give HiHi.
                                if ((value.Quality.VendorBits & 16) == 16)
                                    C1FG.Rows[jj].Style = C1FG.Styles["HiHi"];
								else
									C1FG.Rows[jj].Style = C1FG.Styles["Hi"];
								break;
							case Opc.Da.limitBits.Low:
								if((value.Quality.VendorBits & 32) == 32)
									C1FG.Rows[jj].Style = C1FG.Styles["LoLo"];
								else
									C1FG.Rows[jj].Style = C1FG.Styles["Lo"];
								break;
							default:
								C1FG.Rows[jj].Style = C1FG.Styles["Standard"];
								break;
						}
					}// if ok
					else
					{
						// erase eng. unit
						C1FG[jj, 2] = "-----";
						C1FG[jj, 4] = TordeVel.OPCUTILS.GetErrorText(value.ResultID, m_Subscription);						
						C1FG.Rows[jj].Style = C1FG.Styles["ERROR"];
						TordeVel.DebugInfo.AddMessageToLogFile(1,
							value.ItemName + " : " + TordeVel.OPCUTILS.GetErrorText(value.ResultID, m_Subscription));
					}

				}
			}
		}

		#region MakeForm purposes
		private void ViewerLineDia_Load(object sender, System.EventArgs e)
		{
			// MdiParent must be set; the maximized bounds become the parent's client area.
			this.MaximizedBounds = MdiParent.ClientRectangle;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}
		#endregion

		#region C1FlexGrid_Events
		/// <summary>
		/// Opens SendValueForm for a button cell, seeded with the current value from column 1, the
		/// data type, the limits, the decimals and the short item name. On OK the cell takes the
		/// result and it is written under the name the dialog returns.
		/// </summary>
		private void C1FG_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			try
			{
				C1.Win.C1FlexGrid.CellStyle cs = C1FG.GetCellStyle(e.Row, e.Col);
				// Only styles built for input methods 0 and 1 carry the property array.
				if(cs.UserData.GetType() != typeof(Opc.Da.ItemProperty[]))
					return;
				Opc.Da.ItemProperty[] ip = (Opc.Da.ItemProperty[])cs.UserData;
				Object val = C1FG[e.Row, 1];
				SendValueForm Ventry = new SendValueForm(m_ConfigData, m_Res, m_CultureString);
                
                // default number of decimals
                short iNoDecimals = 3;
                // get number of decimals for actual item, if set
				if(ip.Length >= 11)
					iNoDecimals = Convert.ToInt16(ip[10].Value);

                // key to hashtable (item name)
                String sMemName = Convert.ToString(C1FG[e.Row, 0]);

				if(Ventry.ShowDialog(ref val, (System.Type)ip[4].Value, ip[5].Value, ip[6].Value, 
					iNoDecimals, sMemName, 0, null, false, "--------") == DialogResult.OK)
				{
					C1FG[e.Row, e.Col] = val;
					// The flag is set only while an editor is open, so only that editor's
					// ValidateEdit is skipped.
					this.bDontValidate = C1FG.Editor != null;
					this.WriteItemValue(e.Row, e.Col, val, Ventry.m_Username);
				}
			}
			catch(System.Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message);
			}
		}
		/// <summary>
		/// Lowers the flag raised by num_ValueChanged.
		/// </summary>
		private void C1FG_ChangeEdit(object sender, System.EventArgs e)
		{
		
			if(this.bUpDown == true)
				bUpDown = false;
		}
	
		/// <summary>
		/// Maps the chosen display text back to its stored value, asks for sign-in when required
		/// and writes it. The flag makes the following ValidateEdit skip a second write; a
		/// cancelled sign-in also cancels the close-up.
		/// </summary>
		private void C1FG_ComboCloseUp(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			int iRow = e.Row;
			int iCol = e.Col;
			object value =  C1FG[iRow, iCol];
			string szUsername = "..........";
			bDontValidate = true;
			C1.Win.C1FlexGrid.CellStyle cs = C1FG.GetCellStyle(e.Row, e.Col);
			// The editor text is the display entry the user picked.
			value = this.GetValueFromComboList(cs.ComboList.Trim(), cs.UserData, C1FG.Editor.Text); 
			if(m_ConfigData.CnfData.SendVal != 0)
			{
				TordeVel.UserAndPasswordForm uapForm = new TordeVel.UserAndPasswordForm(m_CultureString);
				if(uapForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData) == false)
				{
					e.Cancel = true;
					return;
				}
				szUsername = uapForm.m_Username;
			}
            this.WriteItemValue(iRow, iCol, value, szUsername);
			// After the write the cell holds the stored value, not the display text.
			C1FG[iRow, iCol] = value;
		}
		
		private void C1FG_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
		}

		/// <summary>
		/// Handles edits that reach validation without an earlier write. A checkbox writes true or
		/// false; text goes through ValidateInput, and an invalid entry cancels the edit so the
		/// editor stays open. Either path asks for sign-in when SendVal is nonzero.
		/// </summary>
		private void C1FG_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e)
		{
			try
			{			
				// The one-shot skip set by the up-down, combo or dialog path.
				if(bDontValidate == true)
				{
					bDontValidate = false;
					return;
				}
				int iRow = e.Row;
				int iCol = e.Col;
				object value = null;
				string szUsername = "..........";
				
				if(e.Checkbox != C1.Win.C1FlexGrid.CheckEnum.None)
				{
					value = (e.Checkbox == C1.Win.C1FlexGrid.CheckEnum.Checked) ? true : false;
					if(m_ConfigData.CnfData.SendVal != 0)
					{
						TordeVel.UserAndPasswordForm uapForm = new TordeVel.UserAndPasswordForm(m_CultureString);
						if(uapForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData) == false)
						{
							e.Cancel = true;
							return;
						}
						szUsername = uapForm.m_Username;
					}
					this.WriteItemValue(iRow, iCol, value, szUsername);
				}
				else
				{
					if(ValidateInput(C1FG.Editor.Text, ref value, (string)C1FG.Rows[iRow].UserData) == false)
					{
						e.Cancel = true;
						return;
					}
					if(value != null)
					{
						// The editor shows the parsed form, so "1.50" typed for a float shows
						// "1.5".
						C1FG.Editor.Text = value.ToString();
						if(m_ConfigData.CnfData.SendVal != 0)
						{
							TordeVel.UserAndPasswordForm uapForm = new TordeVel.UserAndPasswordForm(m_CultureString);
							if(uapForm.ShowDialog(m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData) == false)
							{
								e.Cancel = true;
								return;
							}
							szUsername = uapForm.m_Username;
						}
						WriteItemValue(iRow, iCol, value, szUsername);
					}
				}
				
			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-LV8) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Finds the subscribed item with the row's full name and writes one value to it through
		/// the server and client handles. Failure shows the resource text plus the result code;
		/// success logs value, item and user at level 4. With no matching item nothing is written
		/// and nothing is shown.
		/// </summary>
		private void WriteItemValue(int row, int col, object value, string szUsername)
		{
			try
			{
				string szItemName = (string)C1FG.Rows[row].UserData;
				this.Cursor = Cursors.WaitCursor;

				for (int ii = 0; ii < m_Subscription.Items.Length; ii++)
				{
					if (szItemName == m_Subscription.Items[ii].ItemName)
					{
						Opc.Da.ItemValue[] itemValues = new Opc.Da.ItemValue[1];

						itemValues[0] = new Opc.Da.ItemValue(szItemName);
						itemValues[0].ClientHandle = m_Subscription.Items[ii].ClientHandle;
						itemValues[0].ItemPath = m_Subscription.Items[ii].ItemName;
						itemValues[0].ServerHandle = m_Subscription.Items[ii].ServerHandle;

						itemValues[0].Value = value;

						Opc.IdentifiedResult[] results = m_Subscription.Write(itemValues);

						// The length check comes first so an empty result array counts as a
						// failure without indexing.
						if (results.Length < 1 || results[0].ResultID != Opc.ResultID.S_OK)
						{							
							string errorText = m_Res.GetString("MSG_NOTWRITTEN");
							if(results.Length > 0)
								errorText += results[0].ResultID.ToString();
							TordeVel.DebugInfo.AddMessageToLogFile(
								1,"(NI-VL5) : " + errorText);
							System.Windows.Forms.MessageBox.Show(errorText,
								m_Res.GetString("MSG_INFO"),
								MessageBoxButtons.OK,MessageBoxIcon.Error);
						}
						else
						{
							// For example "5 <WRITTEN_TO text>Tank/Level <FROM_USER text> name".
							string szText = value.ToString() + " " + m_Res.GetString("WRITTEN_TO") + szItemName;
							szText += " " + m_Res.GetString("FROM_USER");
							szText += " " + szUsername;
							TordeVel.DebugInfo.AddMessageToLogFile(
								4,szText);
						}
					}
				}
			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-VL6) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		
		/// <summary>
		/// Parses text to the item's data type and checks it against the inclusive limits, with a
		/// missing limit counting as unbounded. Example: int, limits 0 to 100, "150" parses to 150
		/// and fails, "42" passes with value 42. Empty input, an unknown item or a parse error
		/// return false; a parse error also shows a message.
		/// </summary>
		private bool ValidateInput(string szValue, ref object value, string itemID)
		{
			try
			{
				if(szValue == null || szValue.Trim() == "" || itemID == null || itemID.Trim() == "")
					return false;
				for(int ii = 0; ii < m_selItemsGroup1.Count && ii < m_Properties.Count; ii++)
				{
					if(itemID == ((Opc.ItemIdentifier)m_selItemsGroup1[ii]).ItemName)
					{
						Opc.Da.ItemProperty[] ip;
						
						// m_Properties is indexed with the selection index, so both must be in
						// the same order.
						if(m_Properties[ii].GetType() == typeof(Opc.Da.ItemProperty[]))
						{								
							ip = (Opc.Da.ItemProperty[])m_Properties[ii];
							// check for numerical types
							Type tp = (Type)ip[4].Value;
							if(tp == typeof(float))
								value = float.Parse(szValue);
							else if(tp == typeof(double))
								value = double.Parse(szValue);
							else if(tp == typeof(byte))
								value = byte.Parse(szValue);
							else if(tp == typeof(short))
								value = short.Parse(szValue);
							else if(tp == typeof(int))
								value = int.Parse(szValue);
							else if(tp == typeof(long))
								value = long.Parse(szValue);
							else
								value = Opc.Convert.ChangeType(szValue, tp);
							double lowlimit = ip[5].Value != null ? Convert.ToDouble(ip[5].Value) : Double.MinValue;
							double highlimit = ip[6].Value != null ? Convert.ToDouble(ip[6].Value) : Double.MaxValue;
							if(Convert.ToDouble(value) >= lowlimit && Convert.ToDouble(value) <= highlimit)
							{
								return true;
							}
							return false;
						}
					}
				}
			}
			catch(System.Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			return false;
		}

		/// <summary>
		/// Parses "Text[value]|Text[value]" into display texts and values. Example: "Off[0]|On[1]"
		/// with int gives ComboItems "Off | On" and ComboData [0, 1]. A part needs text before '['
		/// and a ']' after it, otherwise it is skipped; ComboData keeps one slot per part, so
		/// skipped parts leave nulls at the end. Returns true when at least one part was parsed.
		/// </summary>
		private bool ParseDataForComboBox(string szData, Type DataType, ref string ComboItems, ref object[] ComboData)
		{
			// Takes the character between the digits of 1.1 formatted in the current culture, ','
			// under German and '.' under English.
			float fVal = (float)1.1;
			string szTemp = (string)fVal.ToString();
			char decSeperator = szTemp.Substring(1, 1)[0];
			try
			{
				if(szData == null || szData.Trim() == "")
					return false;
				string[] myStr = szData.Split('|');
				if(myStr != null && myStr.Length > 0)
				{
					int iTemp = 0;
					int iComboDataCour = 0;
					ComboData = new object[myStr.Length];
					ComboItems = "";
					foreach(string ctemp in myStr)
					{
						int iStart = ctemp.IndexOf("[");
						int iEnd = ctemp.IndexOf("]");
						if(iStart > 0 && iEnd > 0 && iEnd > iStart)
						{
							// " | " goes only between entries.
							if(ComboItems.Trim() != "")
								ComboItems += " | ";
							ComboItems += ctemp.Substring(0, iStart);
							szTemp = ctemp.Substring(iStart+1, iEnd - iStart - 1);
							ComboData[iComboDataCour] = TordeVel.UTILS.ParseData(szTemp, DataType, ref iTemp);
							iComboDataCour++;
						}
					}
					if(iComboDataCour > 0)
						return true;
				}
			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-VL7) Exception: " + exc.Message + " : " + szData);
				System.Windows.Forms.MessageBox.Show(exc.Message + " : " + szData,"Exception",
					MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			return false;
		}

		/// <summary>
		/// Splits the combo list on '|', compares each trimmed text with the trimmed cell text and
		/// returns the value in the same position. "Off | On" with "On" returns data[1]. A
		/// non-string cell value or no match returns the cell value itself; with null data only the
		/// first entry maps, to 0.
		/// </summary>
		private object GetValueFromComboList(string comboList, object data, object cellValue)
		{
			object Value = cellValue;
			try
			{
				String[] comboStr = comboList.Split('|');
				object[] myData = new object[]{0}; 
				if(cellValue.GetType() != typeof(string))
					return Value;
				if(data != null)
					myData = (object[])data;
				for(int ii = 0; ii < comboStr.Length && ii < myData.Length; ii++)
				{
					if(comboStr[ii].Trim().CompareTo(((string)cellValue).Trim()) == 0)
					{
						Value = myData[ii];
						break;
					}
				}
			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-V7) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			return Value;
		}
		#endregion

		#region lineSpecify Functions
		/// <summary>
		/// Copies line color, thickness, pattern and symbol look from SingleLines[lineNo] onto a
		/// series of group 0 or 1. A line number beyond the configuration or a series index beyond
		/// the group leaves the series unchanged.
		/// </summary>
		private void SetLineAttributs(int grp, int series, int lineNo)
		{
			if(lineNo >= this.m_ConfigData.SingleLines.Length)
				return;
			if(grp == 0)
			{
				if(series < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
				{
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
					this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
					// With an outline the symbol gets a 1-pixel black border; without one the
					// border is 0 wide in the symbol's own color.
					if(m_ConfigData.SingleLines[lineNo].SymbolOutline == true)
					{
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 1;
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor = Color.Black;
					}
					else
					{
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 0;
						this.LineChart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.OutlineColor = m_ConfigData.SingleLines[lineNo].SymbolColor;
					}
				}
			}
			else if (grp == 1)
			{
				if(series < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
				{
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
					this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
					if(m_ConfigData.SingleLines[lineNo].SymbolOutline == true)
					{
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 1;
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor = Color.Black;
					}
					else
					{
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineWidth = 0;
						this.LineChart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.OutlineColor = m_ConfigData.SingleLines[lineNo].SymbolColor;
					}
				}
			}

		}
		#endregion

		#region valueLabelChanged()
		/// <summary>
		/// Builds the marker's text when it is moved: the marker time on the first line, then "name
		/// = value" for every series of every group, two entries per line. A point exactly at the
		/// marker is used as is; otherwise the first point to its right is interpolated with the
		/// one before it. Points (10, 2) and (20, 6) with the marker at 15 give 2 + 4 × 5 / 10 =
		/// 4.00. A marker left of the first point is extrapolated from the first two points; a
		/// series with all points left of it adds nothing.
		/// </summary>
		private void ValueLabelChangedHandler(object sender, EventArgs e)
		{
			try
			{
				C1.Win.C1Chart.Area area = this.LineChart.ChartArea ;
				string item = null;
				int step = 0;
				if(area.AxisX.ValueLabels[0] != null)
				{
					double dat = area.AxisX.ValueLabels[0].NumericValue;
					for(int ii = 0; ii < this.LineChart.ChartGroups.Count; ii++)
					{
						for(int jj = 0; jj < this.LineChart.ChartGroups[ii].ChartData.SeriesList.Count; jj++)
						{
							ChartDataSeries cds = this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj];
							int length = this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj].X.Length;
							double[] x = new double[length];
							double[] y = new double[length];
							string szMsg = this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj].Label.PadRight(m_maxChar);
							// Only as many pairs as both X and Y hold are copied.
							if(length > this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj].Y.Length)
								length = this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj].Y.Length;
							for(int kk = 0; kk < length; kk++)
							{
								x[kk] = Convert.ToDouble(this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj].X[kk]);
								y[kk] = Convert.ToDouble(this.LineChart.ChartGroups[ii].ChartData.SeriesList[jj].Y[kk]);
							}

							if(item == null)
							{
								// The header is set at the first series, so the text is replaced
								// whenever any series exists.
								item = "\n" + DateTime.FromOADate(dat).ToString();
							}
							for(int kk = 0; kk < x.Length; kk++)
							{
								double test = x[kk];
								if(test == dat)
								{
									// Even counts start a new line, odd counts continue the
									// current one after four spaces.
									if(step % 2 == 0)
										item = item + "\n" + szMsg + " = " + (y[kk]).ToString("0.00");
									else
										item = item + "    " + szMsg + " = " + (y[kk]).ToString("0.00");
									step ++;
									dtLineMoved = DateTime.Now;
									break;
								}
								if(test > dat && kk > 0)
								{
									//NumericValue
									double xval1 = x[kk-1];
									double y1 = y[kk-1];
									double y2 = y[kk] - y1;
									double tempVal = ((y2*(dat-xval1))/(test - xval1)) + y1;
									if(step % 2 == 0)
										item = item + "\n" + szMsg + " = " + (tempVal).ToString("0.00");
									else
										item = item + "    " + szMsg + " = " + (tempVal).ToString("0.00");
									step++;
									dtLineMoved = DateTime.Now;
									break;
								}
							}
						}
					}
					if(item != null)
						area.AxisX.ValueLabels[0].Text = item;
				}
			}
			catch(System.Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",
					MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// gets the date and time setted in a data row
		/// </summary>
		/// <param name="dRow">data row that result from a sql query</param>
		/// <returns>a variable type DateTime which has the data and hour from the data row in it</returns>
		private DateTime GetDateValueFromDataRow(DataRow dRow)
		{
			DateTime dt = ((DateTime)dRow["DateAndTime"]);
			DateTime newdt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
			System.TimeSpan ta;
			Int64 nanoSec = Convert.ToInt64(dRow["dwNanoSec"]);
			ta = new TimeSpan(nanoSec);
			newdt = newdt.Add(ta);
			return newdt;
		}
		#endregion

		#region check_rows
		/// <summary>
		/// Appends the value to every series in both groups whose label equals the item name and
		/// refreshes that series' text in valueText. A timestamp past the X maximum shifts the
		/// window, keeping its width and leaving a tenth of it ahead. Example: a width of 0.01 days
		/// and a value at t give max t + 0.001 and min t − 0.009.
		/// </summary>
		private void CheckValuesForDisplayingLineDia(Opc.Da.ItemValueResult value)
		{
			int indexOfValue = 0;
			string valueData = null;
			for(int jj = 0; jj < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; jj++)
			{
                //wurde mehr Elemente im OPCClient ausgelesen (Element Vector) als Lines im Diagram gesetzt ist
				indexOfValue = jj;
				if(value.ItemName == this.LineChart.ChartGroups.Group0.ChartData.SeriesList[jj].Label
					&& value.ResultID == Opc.ResultID.S_OK)
				{
                    // ermittele zeitstempel
					DateTime dt = value.Timestamp;
					// OA dates are days as a double, so one minute is about 0.000694.
					double dtOADate = dt.ToOADate();
                    // falls groesser grenze, X-Achse verschieben
					if(dtOADate > LineChart.ChartArea.AxisX.Max)
					{
						double toTake = LineChart.ChartArea.AxisX.Max - LineChart.ChartArea.AxisX.Min;
						double newMax = dtOADate + 0.1 * toTake;
						double newMin = newMax - toTake;

						LineChart.ChartArea.AxisX.Max = newMax;
						LineChart.ChartArea.AxisX.Min = newMin;
					}

					double c1;
					try
					{
						c1 = Convert.ToDouble(value.Value);
					}
					catch (Exception)
					{
						// A value that does not convert to a number is skipped for this series
						// only.
						continue;
					}
					LineChart.ChartGroups.Group0.ChartData.SeriesList[jj].X.Add(dtOADate);
					LineChart.ChartGroups.Group0.ChartData.SeriesList[jj].Y.Add(c1);
					valueData = LineChart.ChartGroups.Group0.ChartData.SeriesList[jj].Label.PadRight(m_maxChar);
					((System.Collections.ArrayList)this.valueText)[indexOfValue] = valueData + " = " + ((Opc.Da.ItemValue)value).Value.ToString() + "   " + (((Opc.Da.ItemValue)value).TimestampSpecified ? ((Opc.Da.ItemValue)value).Timestamp.ToString() : "" );
				}
			}
			for(int jj = 0; jj < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; jj++)
			{
				indexOfValue = this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count + jj;
				if(value.ItemName == this.LineChart.ChartGroups.Group1.ChartData.SeriesList[jj].Label
					&& value.ResultID == Opc.ResultID.S_OK)
				{
					DateTime dt = value.Timestamp;
					double dtOADate = dt.ToOADate();
					if(dtOADate > LineChart.ChartArea.AxisX.Max)
					{
						double toTake = LineChart.ChartArea.AxisX.Max - LineChart.ChartArea.AxisX.Min;
						double newMax = dtOADate + 0.1 * toTake;
						double newMin = newMax - toTake;
						
						LineChart.ChartArea.AxisX.Max = newMax;
						LineChart.ChartArea.AxisX.Min = newMin;
						
					}

					LineChart.ChartGroups.Group1.ChartData.SeriesList[jj].X.Add(dtOADate);
					// Here a conversion error is not caught locally and ends in OnDataChanged's
					// catch.
					double c1 = Convert.ToDouble(value.Value);
					LineChart.ChartGroups.Group1.ChartData.SeriesList[jj].Y.Add(c1);
					valueData = LineChart.ChartGroups.Group1.ChartData.SeriesList[jj].Label.PadRight(m_maxChar);
					((System.Collections.ArrayList)this.valueText)[indexOfValue] = valueData + " = " + ((Opc.Da.ItemValue)value).Value.ToString() + "   " + (((Opc.Da.ItemValue)value).TimestampSpecified ? ((Opc.Da.ItemValue)value).Timestamp.ToString() : "" );
				}
			} 
			// Keeps the marker inside the window after a possible shift.
			CheckTimeLine();
		}

		/// <summary>
		/// A marker outside the X range goes back to the left edge and loses its text.
		/// </summary>
		private void CheckTimeLine()
		{
			C1.Win.C1Chart.Area area = this.LineChart.ChartArea;
			if(area.AxisX.ValueLabels[0] != null)
			{
				double dat = area.AxisX.ValueLabels[0].NumericValue;
				if(dat < this.LineChart.ChartArea.AxisX.Min)
				{
					area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
					area.AxisX.ValueLabels[0].Text = "";
					return;
				}
				if(dat > this.LineChart.ChartArea.AxisX.Max)
				{
					area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
					area.AxisX.ValueLabels[0].Text = "";
					return;
				}
			}
		}

		/// <summary>
		/// Puts the marker at the left edge with empty text; it also checks that a marker exists.
		/// </summary>
		private void ResetTimeLine()
		{
			C1.Win.C1Chart.Area area = this.LineChart.ChartArea;
			if(area.AxisX.ValueLabels.Count > 0 && area.AxisX.ValueLabels[0] != null)
			{
				area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
				area.AxisX.ValueLabels[0].Text = "";
			}
		}
		#endregion

		#region HighLight selected lines
		/// <summary>
		/// Hightlight or normalize the selected line
		/// </summary>
		private void HighlightObject()
		{
			int maxSize = 0;
			int ctrlName = 0;
			C1.Win.C1Chart.Label l = null;

			Point pos = Point.Empty;
			C1.Win.C1Chart.Legend legend = this.LineChart.Legend;
			for(ctrlName = 0; ctrlName < this.valueText.Count && ctrlName < this.chartData.Count; ctrlName++)
			{
				l = this.LineChart.ChartLabels ["Value" + ctrlName.ToString()];
				if( l == null)
				{
					// create a new label
					pos.X = -1;
					pos.Y = this.LineChart.Footer.Location.Y;
					C1.Win.C1Chart.Label ll = this.LineChart.ChartLabels.LabelsCollection.AddNewLabel();
					ChartDataSeries cdsTemp = (ChartDataSeries)this.chartData[ctrlName];
					ll.Compass = C1.Win.C1Chart.LabelCompassEnum.Center;
					ll.Connected = false;
					ll.Name = "Value" + ctrlName.ToString();
					ll.Offset = 10;
					ll.AttachMethod = AttachMethodEnum.Coordinate;
					ll.AttachMethodData.X = pos.X;
					ll.AttachMethodData.Y = pos.Y;

                    //Controls Appearance
                    ll.Style.BackColor = legend.Style.BackColor;
                    ll.Style.Font = legend.Style.Font;

					ll.Style.ForeColor = cdsTemp.LineStyle.Color;
					ll.Style.Border.BorderStyle=C1.Win.C1Chart.BorderStyleEnum.Solid;
					ll.Style.Border.Thickness = 1;
					ll.Style.HorizontalAlignment = C1.Win.C1Chart.AlignHorzEnum.Near;
					ll.Text = (string)this.valueText[ctrlName];

					l = ll;
				}
				String szText = null;
				szText = (string)this.valueText[ctrlName];
				l.Text = szText;
				l.Visible = true;
				if(maxSize < l.Size.Width)
					maxSize = l.Size.Width;
			}
			for(ctrlName = 0; ctrlName < this.valueText.Count && ctrlName < this.chartData.Count; ctrlName++)
			{
				l = this.LineChart.ChartLabels ["Value" + ctrlName.ToString()];
				Size s = l.Size;
				if(s.Width < maxSize)
				{
					s.Width = maxSize;
					l.Size = s;
				}
			}
			//////////////////////////////
			/////////Positing Lables in LabelCollection
			Point pt = Point.Empty;
			pt.X = this.LineChart.ChartArea.Location.X;
			pt.Y = this.LineChart.Footer.Location.Y;
			for(ctrlName = 0; ctrlName < this.valueText.Count && ctrlName < this.chartData.Count; ctrlName++)
			{
				l = this.LineChart.ChartLabels ["Value" + ctrlName.ToString()];
				if(ctrlName > 0)
				{
					if(pt.X + l.Size.Width > this.LineChart.ChartArea.Location.X + this.LineChart.ChartArea.Size.Width)
					{
						pt.X = this.LineChart.ChartArea.Location.X;
						// A row position of -1 is moved to 0 before a label height is added.
						if(pt.Y == -1)
							pt.Y = 0;
						pt.Y = pt.Y + l.Size.Height;
					}
				}
				l.AttachMethodData.X = pt.X;
				l.AttachMethodData.Y = pt.Y;
				pt.X = pt.X + l.Size.Width;
			}
		}
		#endregion

		#region GetMaxCharacters
		/// <summary>
		/// Length of the longest subscribed item name; 0 when there are none.
		/// </summary>
		private int GetMaxCharacter()
		{
			int iRet = 0;
			
			foreach (Opc.Da.Item it in this.m_Subscription.Items)
			{
				if(it.ItemName.Length > iRet)
					iRet = it.ItemName.Length;
			}
			return iRet;
		}
		#endregion

		#region LineChart_Events
		/// <summary>
		/// Pushes a snapshot of all three axis ranges on each chart transform. The stack is never
		/// empty after the push, so one-step unzoom is enabled; unzoom-all needs two snapshots.
		/// </summary>
		private void LineChart_Transform(object sender, C1.Win.C1Chart.TransformEventArgs e)
		{
			ZOOM zoomVal = new ZOOM();
			zoomVal.MinX = this.LineChart.ChartArea.AxisX.Min;
			zoomVal.MaxX = this.LineChart.ChartArea.AxisX.Max;
			zoomVal.MinY = this.LineChart.ChartArea.AxisY.Min;
			zoomVal.MaxY = this.LineChart.ChartArea.AxisY.Max;
			zoomVal.MinY2 = this.LineChart.ChartArea.AxisY2.Min;
			zoomVal.MaxY2 = this.LineChart.ChartArea.AxisY2.Max;
			this.ZoomData.Add(zoomVal);
			if(ZoomData.Count > 0)
			{
				this.Unzoom1MI.Enabled = true;			
			}
			else
				this.Unzoom1MI.Enabled = false;			

			if(ZoomData.Count > 1)
			{
				this.UnzoomAllMI.Enabled = true;			
			}
			else
				this.UnzoomAllMI.Enabled = false;			
		}

		/// <summary>
		/// A right-click with snapshots restores the last one and pops it, without updating the
		/// menu items.
		/// </summary>
		private void LineChart_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == System.Windows.Forms.MouseButtons.Right && ZoomData.Count > 0)
			{
				if(ZoomData[ZoomData.Count-1].GetType() == typeof(ZOOM))
				{
					ZOOM lastZoom = (ZOOM)ZoomData[ZoomData.Count-1];
					LineChart.ChartArea.AxisX.Min = lastZoom.MinX;
					LineChart.ChartArea.AxisX.Max = lastZoom.MaxX;
					LineChart.ChartArea.AxisY.Min = lastZoom.MinY;
					LineChart.ChartArea.AxisY.Max = lastZoom.MaxY;
					LineChart.ChartArea.AxisY2.Min = lastZoom.MinY2;
					LineChart.ChartArea.AxisY2.Max = lastZoom.MaxY2;
				}
				this.ZoomData.RemoveAt(ZoomData.Count-1);
			}
		}
		#endregion

		#region  timeCB_SelectedIndexChanged

		/// <summary>
		/// Maps the picked index to a window in seconds, from 60 for index 0 to 2678400 (31 days)
		/// for index 14. Index 3 and any index not listed, such as -1 for typed text, give 900. The
		/// X axis is then reset to end now and the marker is moved to the left edge.
		/// </summary>
		private void timeCB_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				switch (timeCB.SelectedIndex)
				{
					case 0:
						this.nDisplayTime = 60;
						break;
					case 1:
						this.nDisplayTime = 300;
						break;
					case 2:
						this.nDisplayTime = 600;
						break;
					case 3:
					default:
						this.nDisplayTime = 900;
						break;
					case 4:
						this.nDisplayTime = 1800;
						break;
					case 5:
						this.nDisplayTime = 3600;
						break;
					case 6:
						this.nDisplayTime = 7200;
						break;
					case 7:
						this.nDisplayTime = 14400;
						break;
					case 8:
						this.nDisplayTime = 21600;
						break;
					case 9:
						this.nDisplayTime = 28800;
						break;
					case 10:
						this.nDisplayTime = 43200;
						break;
					case 11:
						this.nDisplayTime = 57600;
						break;
					case 12:
						this.nDisplayTime = 86400;
						break;
					case 13:
						this.nDisplayTime = 604800;
						break;
					case 14:
						this.nDisplayTime = 2678400;
						break;
				}
				// Diagramm die Zeitpunkt weiter setzen,damit die angezeigte Zeitachse nicht geaendert wird
				ChangeLineDiaDisplayTime(this.nDisplayTime);
				this.ResetTimeLine();
			}
			catch(System.Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile(
					1,"(NI-VL10) Exception: " + exc.Message);
				System.Windows.Forms.MessageBox.Show(exc.Message,"Exception",
					MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The window ends now and starts newDisplayTime seconds earlier; 300 gives the last five
		/// minutes.
		/// </summary>
		private void ChangeLineDiaDisplayTime(int newDisplayTime)
		{
			this.LineChart.ChartArea.AxisX.AnnoFormat = FormatEnum.GeneralDateTime;
            DateTime dtMax = DateTime.Now;
            // Seconds beyond 59 are carried into minutes and hours by TimeSpan.
            TimeSpan spanData = new TimeSpan(0, 0, newDisplayTime);
            dtMax = dtMax.Subtract(spanData);

			double dtOAMin = dtMax.ToOADate();
			double dtOAMax = DateTime.Now.ToOADate();

			this.LineChart.ChartArea.AxisX.Min = dtOAMin;
			this.LineChart.ChartArea.AxisX.Max = dtOAMax;
		}

		/// <summary>
		/// sets the properties that user want for chart
		/// </summary>
		private void SetChartParameters()
		{
			TordeVel.LINECHARTCONFIG lcData = this.m_ConfigData.LineChartData;
			// back color
			this.LineChart.BackColor = lcData.ChartBackColor;
            this.LineChart.BorderStyle = lcData.ChartBorder;
			// plot back color
			this.LineChart.ChartArea.PlotArea.BackColor = lcData.PlotBackcolor;
			// font
			FontStyle fStyle = FontStyle.Regular;
			// Flags are combined, so Bold and Italic give Bold | Italic.
			if(lcData.Bold == true)
				fStyle |= FontStyle.Bold;
			if(lcData.Italic == true)
				fStyle |= FontStyle.Italic;
			if(lcData.Strikeout == true)
				fStyle |= FontStyle.Strikeout;
			if(lcData.Underline == true)
				fStyle |= FontStyle.Underline;
			this.LineChart.Font = new Font(lcData.FontName, lcData.FontSize, fStyle, lcData.FontUnit, lcData.GdiCharset, lcData.GdiVerticalFont);

			//visibility and compass of footer
			this.LineChart.Footer.Compass = lcData.FooterPosition;
			this.LineChart.Footer.Visible = lcData.FooterVisible;
			//visibility and compass of header
			this.LineChart.Header.Compass = lcData.HeaderPosition;
			this.LineChart.Header.Visible = lcData.HeaderVisible;
			//visibility and compass of legend
			this.LineChart.Legend.Compass = lcData.LegendPosition;
			this.LineChart.Legend.Visible = lcData.LegendVisible;
		}
		#endregion

		#region Property Show/Hide
		private void propertyGrid1_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Swaps the left panel from tree and options to the radio group, the line list (only in
		/// line mode), the label and the property grid. Only the opposite menu item stays enabled.
		/// </summary>
		private void ShowPropMI_Click(object sender, System.EventArgs e)
		{
		
			this.itemTV.Visible = false;
			this.groupBox2.Visible = false;
			this.groupBox1.Visible = true;
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			if(this.propertyGeneralRBTN.Checked == true)
				this.lineSelect.Visible = false;
			else
				this.lineSelect.Visible = true;
			this.lineSelect.Dock = DockStyle.Top;
			this.label1.Visible = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.propertyGrid1.Visible = true;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DontShowPropMI.Enabled = true;
			this.ShowPropMI.Enabled = false;
		}

		private void DontShowPropMI_Click(object sender, System.EventArgs e)
		{
			this.DontShowProperties();
		}

		/// <summary>
		/// Returns the left panel to the item tree and options and enables only the show-properties
		/// item.
		/// </summary>
		private void DontShowProperties()
		{
			this.propertyGrid1.Visible = false;
			this.label1.Visible = false;
			this.lineSelect.Visible = false;
			this.groupBox1.Visible = false;
			this.groupBox2.Visible = true;
			this.itemTV.Visible = true;
			this.itemTV.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DontShowPropMI.Enabled = false;
			this.ShowPropMI.Enabled = true;
		}
		#endregion

		#region unzoom
		/// <summary>
		/// Restores and pops the last snapshot, then disables both items when none remain and
		/// enables both when more than one remains. With exactly one left, unzoom-all keeps its
		/// state.
		/// </summary>
		private void Unzoom1MI_Click(object sender, System.EventArgs e)
		{
			if(ZoomData.Count > 0 && ZoomData[ZoomData.Count-1].GetType() == typeof(ZOOM))
			{
				ZOOM lastZoom = (ZOOM)ZoomData[ZoomData.Count-1];
				LineChart.ChartArea.AxisX.Min = lastZoom.MinX;
				LineChart.ChartArea.AxisX.Max = lastZoom.MaxX;
				LineChart.ChartArea.AxisY.Min = lastZoom.MinY;
				LineChart.ChartArea.AxisY.Max = lastZoom.MaxY;
				LineChart.ChartArea.AxisY2.Min = lastZoom.MinY2;
				LineChart.ChartArea.AxisY2.Max = lastZoom.MaxY2;
				this.ZoomData.RemoveAt(ZoomData.Count-1);

				if(ZoomData.Count <= 0)
				{
					this.Unzoom1MI.Enabled = false;
					this.UnzoomAllMI.Enabled = false;
				}
				else if(ZoomData.Count == 1)
				{
					this.Unzoom1MI.Enabled = true;			
				}

				else if(ZoomData.Count > 1)
				{
					this.Unzoom1MI.Enabled = true;			
					this.UnzoomAllMI.Enabled = true;			
				}
			}
		}

		/// <summary>
		/// Applies the snapshots from newest to oldest, so the axes end at the oldest one, then
		/// empties the stack and disables both items.
		/// </summary>
		private void UnzoomAllMI_Click(object sender, System.EventArgs e)
		{
			for(int ii = ZoomData.Count - 1; ii >=0; ii--)
			{
				if(ZoomData.Count > 0)
				{
					if(ZoomData[ii].GetType() == typeof(ZOOM))
					{
						ZOOM lastZoom = (ZOOM)ZoomData[ii];
						LineChart.ChartArea.AxisX.Min = lastZoom.MinX;
						LineChart.ChartArea.AxisX.Max = lastZoom.MaxX;
						LineChart.ChartArea.AxisY.Min = lastZoom.MinY;
						LineChart.ChartArea.AxisY.Max = lastZoom.MaxY;
						LineChart.ChartArea.AxisY2.Min = lastZoom.MinY2;
						LineChart.ChartArea.AxisY2.Max = lastZoom.MaxY2;
					}
				}
			}
			if(ZoomData.Count > 0)
			{
				ZoomData.Clear();		
			}
			this.Unzoom1MI.Enabled = false;
			this.UnzoomAllMI.Enabled = false;
		}
		#endregion

		#region LineSelect
		/// <summary>
		/// Keeps at most one line checked: checking an entry unchecks the others, and those calls
		/// arrive here as Unchecked so they stop at once. In line mode the property grid switches
		/// to that line.
		/// </summary>
		private void lineSelect_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if(e.Index >= 0 && e.NewValue == CheckState.Checked)
			{
				for(int ii = 0; ii < this.lineSelect.Items.Count; ii++)
				{
					if(ii != e.Index)
						this.lineSelect.SetItemCheckState(ii, CheckState.Unchecked);
				}
				if(propertyLineRBTN.Checked)
				{
					this.m_LineProperty = new TordeVel.LineDiagramClass(this.LineChart, e.Index);
					this.propertyGrid1.SelectedObject = this.m_LineProperty;
				}
			}
		}
		
		/// <summary>
		/// With no line checked the first line, index 0, is shown. Exceptions are swallowed.
		/// </summary>
		private void propertyLineRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
            try
            {
                int index = 0;
                if (this.propertyLineRBTN.Checked)
                {
                    this.lineSelect.Visible = true;
                    for (int ii = 0; ii < this.lineSelect.Items.Count; ii++)
                    {
                        if (this.lineSelect.GetItemCheckState(ii) == CheckState.Checked)
                        {
                            index = ii;
                            break;
                        }
                    }
                    this.m_LineProperty = new TordeVel.LineDiagramClass(this.LineChart, index);
                    this.propertyGrid1.SelectedObject = this.m_LineProperty;
                }
            }
            catch
            { }
		}

		/// <summary>
		/// Hides the line list and shows a fresh general-properties object; exceptions are
		/// swallowed.
		/// </summary>
		private void propertyGeneralRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
            try
            {
                if (this.propertyGeneralRBTN.Checked)
				{
					this.lineSelect.Visible = false;
					this.m_ChartProperty = new GeneralChartPropertyClass(this.LineChart);
					this.propertyGrid1.SelectedObject = this.m_ChartProperty;
				}
			}
			catch
			{}
		}
		#endregion

		private void LineChart_DrawDataSeries(object sender, C1.Win.C1Chart.DrawDataSeriesEventArgs e)
		{
		}

		/// <summary>
		/// When the MDI parent is closing, the form closes without touching the subscription.
		/// Otherwise the handler is detached and the subscription cancelled before the form goes.
		/// </summary>
		private void ViewerLineDia_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.MdiFormClosing)
			{
				e.Cancel = false;
				return;
			}

			if (m_Subscription != null && m_Subscription.Server != null)
			{
				// Removing a new delegate works because delegates compare equal by target and
				// method.
				m_Subscription.DataChanged -= new Opc.Da.DataChangedEventHandler(OnDataChanged);
				m_Subscription.Server.CancelSubscription(m_Subscription);
				m_Subscription = null;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit dispose.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerLineDia));
			this.CheckTimer = new System.Windows.Forms.Timer(this.components);
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.label1 = new System.Windows.Forms.Label();
			this.lineSelect = new System.Windows.Forms.CheckedListBox();
			this.itemTV = new System.Windows.Forms.TreeView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.propertyLineRBTN = new System.Windows.Forms.RadioButton();
			this.propertyGeneralRBTN = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.timeCB = new System.Windows.Forms.ComboBox();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.LineChart = new C1.Win.C1Chart.C1Chart();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ShowPropMI = new System.Windows.Forms.ToolStripMenuItem();
			this.DontShowPropMI = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.Unzoom1MI = new System.Windows.Forms.ToolStripMenuItem();
			this.UnzoomAllMI = new System.Windows.Forms.ToolStripMenuItem();
			this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LineChart)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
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
			this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
			this.splitContainer1.Panel1.Controls.Add(this.label1);
			this.splitContainer1.Panel1.Controls.Add(this.lineSelect);
			this.splitContainer1.Panel1.Controls.Add(this.itemTV);
			this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel1.Controls.Add(this.groupBox2);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(930, 648);
			this.splitContainer1.SplitterDistance = 228;
			this.splitContainer1.TabIndex = 1;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Top;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 255);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(228, 151);
			this.propertyGrid1.TabIndex = 27;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(0, 193);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(228, 62);
			this.label1.TabIndex = 26;
			// 
			// lineSelect
			// 
			this.lineSelect.BackColor = System.Drawing.SystemColors.Control;
			this.lineSelect.CheckOnClick = true;
			this.lineSelect.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineSelect.Items.AddRange(new object[] {
            "Line 1 (PID 1)",
            "Line 2 (PID 2)"});
			this.lineSelect.Location = new System.Drawing.Point(0, 69);
			this.lineSelect.Name = "lineSelect";
			this.lineSelect.Size = new System.Drawing.Size(228, 124);
			this.lineSelect.TabIndex = 25;
			this.lineSelect.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lineSelect_ItemCheck);
			// 
			// itemTV
			// 
			this.itemTV.Location = new System.Drawing.Point(0, 382);
			this.itemTV.Name = "itemTV";
			this.itemTV.Size = new System.Drawing.Size(228, 182);
			this.itemTV.TabIndex = 24;
			this.itemTV.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.itemTV_BeforeExpand);
			this.itemTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.itemTV_AfterSelect);
			this.itemTV.DoubleClick += new System.EventHandler(this.itemTV_DoubleClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.propertyLineRBTN);
			this.groupBox1.Controls.Add(this.propertyGeneralRBTN);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(228, 69);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			// 
			// propertyLineRBTN
			// 
			this.propertyLineRBTN.AutoSize = true;
			this.propertyLineRBTN.Location = new System.Drawing.Point(12, 42);
			this.propertyLineRBTN.Name = "propertyLineRBTN";
			this.propertyLineRBTN.Size = new System.Drawing.Size(128, 17);
			this.propertyLineRBTN.TabIndex = 1;
			this.propertyLineRBTN.Text = "Linien-  Egenschaften";
			this.propertyLineRBTN.UseVisualStyleBackColor = true;
			this.propertyLineRBTN.CheckedChanged += new System.EventHandler(this.propertyLineRBTN_CheckedChanged);
			// 
			// propertyGeneralRBTN
			// 
			this.propertyGeneralRBTN.AutoSize = true;
			this.propertyGeneralRBTN.Checked = true;
			this.propertyGeneralRBTN.Location = new System.Drawing.Point(12, 19);
			this.propertyGeneralRBTN.Name = "propertyGeneralRBTN";
			this.propertyGeneralRBTN.Size = new System.Drawing.Size(145, 17);
			this.propertyGeneralRBTN.TabIndex = 0;
			this.propertyGeneralRBTN.TabStop = true;
			this.propertyGeneralRBTN.Text = "Allgemeine Egenschaften";
			this.propertyGeneralRBTN.UseVisualStyleBackColor = true;
			this.propertyGeneralRBTN.CheckedChanged += new System.EventHandler(this.propertyGeneralRBTN_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.timeCB);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox2.Location = new System.Drawing.Point(0, 564);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(228, 84);
			this.groupBox2.TabIndex = 8;
			this.groupBox2.TabStop = false;
			this.groupBox2.Tag = "Res=LBL_OPTIONS";
			this.groupBox2.Text = "Optionen";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Enabled = false;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(67, 12);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(106, 13);
			this.label2.TabIndex = 27;
			this.label2.Tag = "Res=LBL_HISTIMESEL";
			this.label2.Text = "Anzeige-Intervall:";
			// 
			// timeCB
			// 
			this.timeCB.FormattingEnabled = true;
			this.timeCB.Items.AddRange(new object[] {
            "Res=CB_1MIN",
            "Res=CB_5MIN",
            "Res=CB_10MIN",
            "Res=CB_15MIN",
            "Res=CB_30MIN",
            "Res=CB_1H",
            "Res=CB_2H",
            "Res=CB_4H",
            "Res=CB_6H",
            "Res=CB_8H",
            "Res=CB_12H",
            "Res=CB_16H",
            "Res=CB_1DAY",
            "Res=CB_1WEEK",
            "Res=CB_1MONTH"});
			this.timeCB.Location = new System.Drawing.Point(45, 37);
			this.timeCB.Name = "timeCB";
			this.timeCB.Size = new System.Drawing.Size(138, 21);
			this.timeCB.TabIndex = 7;
			this.timeCB.TextChanged += new System.EventHandler(this.timeCB_TextChanged);
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.LineChart);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.C1FG);
			this.splitContainer2.Size = new System.Drawing.Size(698, 648);
			this.splitContainer2.SplitterDistance = 456;
			this.splitContainer2.TabIndex = 0;
			// 
			// LineChart
			// 
			this.LineChart.ContextMenuStrip = this.contextMenuStrip1;
			this.LineChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LineChart.Interaction.Enabled = true;
			this.LineChart.Interaction.RotateData = "AxesXY;None;None";
			this.LineChart.Interaction.ScaleData = "AxesXY;Control;None";
			this.LineChart.Interaction.TranslationData = "AxesXY;Shift;None";
			this.LineChart.Interaction.ZoomData = "AxesXY;Alt;Left";
			this.LineChart.Location = new System.Drawing.Point(0, 0);
			this.LineChart.Name = "LineChart";
			this.LineChart.PropBag = resources.GetString("LineChart.PropBag");
			this.LineChart.Size = new System.Drawing.Size(698, 456);
			this.LineChart.TabIndex = 2;
			this.LineChart.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LineChart_MouseClick);
			this.LineChart.Transform += new C1.Win.C1Chart.TransformEventHandler(this.LineChart_Transform);
			this.LineChart.DrawDataSeries += new C1.Win.C1Chart.DrawDataSeriesEventHandler(this.LineChart_DrawDataSeries);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowPropMI,
            this.DontShowPropMI,
            this.toolStripSeparator1,
            this.Unzoom1MI,
            this.UnzoomAllMI});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(217, 98);
			// 
			// ShowPropMI
			// 
			this.ShowPropMI.Name = "ShowPropMI";
			this.ShowPropMI.Size = new System.Drawing.Size(216, 22);
			this.ShowPropMI.Text = "Show Properties";
			this.ShowPropMI.Click += new System.EventHandler(this.ShowPropMI_Click);
			// 
			// DontShowPropMI
			// 
			this.DontShowPropMI.Name = "DontShowPropMI";
			this.DontShowPropMI.Size = new System.Drawing.Size(216, 22);
			this.DontShowPropMI.Text = "Don\'t show Properties";
			this.DontShowPropMI.Click += new System.EventHandler(this.DontShowPropMI_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(213, 6);
			// 
			// Unzoom1MI
			// 
			this.Unzoom1MI.Name = "Unzoom1MI";
			this.Unzoom1MI.Size = new System.Drawing.Size(216, 22);
			this.Unzoom1MI.Text = "Unzoom (ein Schritt zurück)";
			this.Unzoom1MI.Click += new System.EventHandler(this.Unzoom1MI_Click);
			// 
			// UnzoomAllMI
			// 
			this.UnzoomAllMI.Name = "UnzoomAllMI";
			this.UnzoomAllMI.Size = new System.Drawing.Size(216, 22);
			this.UnzoomAllMI.Text = "Unzoom All";
			this.UnzoomAllMI.Click += new System.EventHandler(this.UnzoomAllMI_Click);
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
			this.C1FG.Size = new System.Drawing.Size(698, 188);
			this.C1FG.TabIndex = 2;
			this.C1FG.ComboCloseUp += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_ComboCloseUp);
			this.C1FG.ChangeEdit += new System.EventHandler(this.C1FG_ChangeEdit);
			this.C1FG.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_CellButtonClick);
			this.C1FG.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_AfterEdit);
			this.C1FG.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.C1FG_ValidateEdit);
			// 
			// ViewerLineDia
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(930, 648);
			this.Controls.Add(this.splitContainer1);
			this.Name = "ViewerLineDia";
			this.Text = "ViewerLineDia";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewerLineDia_FormClosing);
			this.Load += new System.EventHandler(this.ViewerLineDia_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.LineChart)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
