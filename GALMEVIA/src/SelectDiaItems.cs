/*
 * Shows a modal dialog that browses an OPC DA server's address space in a tree and lets the user
 * pick items into one or two lists, which are returned to the caller as two ArrayLists of
 * Opc.ItemIdentifier. A ShowDialog overload sets up the layout, fills the top tree level through
 * Browse, runs the modal loop, and then writes the refresh interval (and, in the longer overload,
 * a display time in seconds) back through ref parameters. Tree levels load on demand:
 * AddBrowseElement puts an empty placeholder child under elements that have children, and
 * itemTV_BeforeExpand detects that placeholder and calls Browse. Picks go to the list chosen by
 * the radio buttons, and each ArrayList stays index-aligned with its list box so a double-click
 * removes the same entry from both.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using TordeVel;

namespace GALMEVIA
{
	/// <summary>
	/// Formular für Auswahl der OPC-Items, welche dargestellt werden sollen 
	/// Form for selecting the OPC-Items that will be displayed
	/// </summary>
	internal class SelectDiaItems : System.Windows.Forms.Form
    {
		#region private Felder          
		/// <summary>
		/// Resource object from the constructor; it supplies texts for message boxes, file dialogs
		/// and the context menus.
		/// </summary>
		private TordeVel.PELRAVELResources m_Res=null;
		/// <summary>
		/// Its CnfData.szBaseDir is the base folder the load and save dialogs open in.
		/// </summary>
		private TordeVel.MSICONFIGSTRUCT m_ConfigData;
		private string m_CultureString="de" ;
		/// <summary>
		/// Set only by the first ShowDialog overload and 0 until then; values above 1 make the
		/// first entry of group 1 appear in xItem.
		/// </summary>
		private short m_DiagramMode=0;

		/// <summary>
		/// Same order as listBoxGroup1Items entries; removal by list box index depends on this
		/// alignment.
		/// </summary>
		private ArrayList m_selItemsGroup1 = new ArrayList();
		private ArrayList m_selItemsGroup2 = new ArrayList();
	    /// <summary>
	    /// Two slots filled just before a successful return: slot 0 holds group 1 and slot 1 holds
	    /// group 2; the same array instance is returned on every call.
	    /// </summary>
	    private	ArrayList[] m_selItems= new ArrayList[2];	    


		/// <summary>
		/// Kept so on-demand expansion in Browse can query the server after ShowDialog has returned
		/// control to the message loop.
		/// </summary>
		private Opc.Da.Server m_server;
		private Opc.Da.BrowseFilters m_filters;   
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region windows controls generated vars
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel leftPanel;
		private System.Windows.Forms.Panel listboxPanel;
		private System.Windows.Forms.ListBox listBoxGroup1Items;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.Panel rightPanel;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbRefresh;
		private System.Windows.Forms.TreeView itemTV;
		private System.Windows.Forms.ComboBox timeCB;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem LoadFromFileMI;
		private System.Windows.Forms.ToolStripMenuItem SaveToFileMI;
		private System.Windows.Forms.ContextMenuStrip PopUpMenu;
		private System.Windows.Forms.ToolStripMenuItem PickMI;
		private System.Windows.Forms.ToolStripMenuItem PickChildrenMI;
		private System.Windows.Forms.Label xItem;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.ListBox listBoxGroup2Items;
		private System.Windows.Forms.RadioButton radioButtonScale1;
		private System.Windows.Forms.RadioButton radioButtonScale2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label6;
		#endregion

		#region Konstruktor / Destruktor
		//c'tor
		internal SelectDiaItems(TordeVel.MSICONFIGSTRUCT ConfigData,TordeVel.PELRAVELResources  Res, 
			string szCultureString)
		{
			m_CultureString = szCultureString;
			m_Res = Res;

			m_ConfigData = ConfigData;

			// Controls must exist before ChangeTextInForm and ChangeTextInContextMenus relabel
			// them.
			InitializeComponent();

			m_Res.ChangeTextInForm(this);
			ChangeTextInContextMenus();
		}
		//dtor
		protected override void Dispose( bool disposing )
		{
			// Container components are released only on an explicit Dispose, not from the
			// finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}             
		#endregion

		#region private member functions		
		#region helpers		
		private void ChangeTextInContextMenus()
		{
			// Each menu item's Name doubles as its resource key.
			PickMI.Text = m_Res.GetString(PickMI.Name);
			PickChildrenMI.Text = m_Res.GetString(PickChildrenMI.Name);
			LoadFromFileMI.Text = m_Res.GetString(LoadFromFileMI.Name);
			SaveToFileMI.Text = m_Res.GetString(SaveToFileMI.Name);
		}
		#endregion

		#endregion

		#region  interface  functions		
		//Aufruf des Dialogs mit allen Parametern / Invoke the Dialog with all parameters
		internal ArrayList[] ShowDialog(Opc.Da.Server server,ref int refreshInterval,ref int nDisplayTime,string szCulture,short nMode)
		{
			// Returns null when there is no server, when the dialog is not confirmed with OK, or
			// when both lists are empty; otherwise it returns m_selItems. With no server the ref
			// values are untouched.
			try
			{
				//language resources
				if(server==null)
				{
					MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"),m_Res.GetString("MSG_INFO"),
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return null;
				}
				// The form is relabelled with a resource object for szCulture, while message boxes
				// keep using m_Res from the constructor.
				TordeVel.PELRAVELResources Res = new TordeVel.PELRAVELResources(szCulture);
				//change texts in form
				Res.ChangeTextInForm(this);
				//Init vars
				tbRefresh.Text=refreshInterval.ToString();
				//Init Server for browsing
				m_server = server;
				// Property data is not requested, so each browse returns only element names and
				// flags.
				m_filters = new Opc.Da.BrowseFilters();
				m_filters.ReturnAllProperties = false;
				m_filters.ReturnPropertyValues = false;
				//build initial tree
				itemTV.Nodes.Clear();            
				// The root node has no Tag, so Browse passes a null identifier and fetches the
				// server's top level.
				itemTV.Nodes.Add(m_server.Name);
				TreeNode root = itemTV.Nodes[0];
				Browse(root);	
			
				listBoxGroup1Items.Items.Clear();
				listBoxGroup2Items.Items.Clear();
				// New lists, so the ArrayLists returned by an earlier call are not changed by
				// picks made in this one.
				m_selItemsGroup1 = new ArrayList();
				m_selItemsGroup2 = new ArrayList();

				//Show the Dialognow
				//Set standard value for display interval
				timeCB.SelectedIndex = 3;
				// Written before the dialog opens, so a cancelled or empty dialog still leaves the
				// caller with 900.
				nDisplayTime = 900;

				m_DiagramMode = nMode;
				// Modes 2 and 3 use one full-height list with the X-axis box shown, and hide the
				// display-time picker. radioButtonScale1 stays checked from the designer, so every
				// pick lands in group 1, and the hidden combo keeps index 3, which yields 900.
				if(nMode==2 || nMode==3)
				{

					groupBox1.Visible = true;
					this.radioButtonScale1.Visible = false;
					this.radioButtonScale2.Visible = false;

					this.label6.Visible = false;
					this.label8.Visible = false;
					this.listBoxGroup2Items.Visible = false;
					splitter2.Visible = false;

					listBoxGroup1Items.Dock = DockStyle.Fill;
					label2.Visible = false;
					timeCB.Visible = false;

				}
				else
				{
					groupBox1.Visible = false;
					this.radioButtonScale1.Visible = true;
					this.radioButtonScale2.Visible = true;
					this.label6.Visible = true;
					this.label8.Visible = true;
					this.listBoxGroup2Items.Visible = true;
					splitter2.Visible = true;
				}

				// Calls the parameterless Form.ShowDialog, which blocks until a button handler
				// sets DialogResult or the form is closed.
				if(ShowDialog()!=DialogResult.OK)
					return null;

				// OK with nothing picked counts the same as cancel.
				if(m_selItemsGroup1.Count==0 && m_selItemsGroup2.Count==0)
					return null;
		    
				m_selItems[0]=m_selItemsGroup1;
				m_selItems[1]=m_selItemsGroup2;

				//Set refresh interval value
				string strRefreshTime=tbRefresh.Text.Trim();
				// An empty or non-digit start keeps the caller's value. Text such as "12a" that
				// cannot be read as a number also keeps the caller's value.
				int nRefresh;
				if(strRefreshTime!=null 
					&& strRefreshTime.Length>0 
					&& Char.IsNumber(strRefreshTime,0) == true
					&& Int32.TryParse(strRefreshTime, out nRefresh))
					refreshInterval = nRefresh;

				//Set display interval value
				switch(timeCB.SelectedIndex)
				{
					case 0:
						nDisplayTime = 60;//1 minute
						break;						
					case 1:
						nDisplayTime = 300;//5 Minutes
						break;
					case 2:
						nDisplayTime = 600;//10 Minutes
						break;					
					case 3:
						nDisplayTime = 900;//15 Minutes
						break;					
					case 4:
						nDisplayTime = 1800;//30Minutes
						break;
					case 5:
						nDisplayTime = 3600;//1 hour
						break;
					case 6:
						nDisplayTime = 7200;//2 hour
						break;
					case 7:
						nDisplayTime = 14400;//4 hour
						break;
					case 8:
						nDisplayTime = 21600 ;//6 hour
						break;
					case 9:
						nDisplayTime = 28800 ;//8 hours
						break;
					case 10:
						nDisplayTime = 43200 ;//12 hours
						break;
					case 11:
						nDisplayTime = 57600 ;//16 hours
						break;
					case 12:
						nDisplayTime = 86400 ;//1 day
						break;
					case 13:
						nDisplayTime = 604800 ;//1 week
						break;
					case 14:
						nDisplayTime = 2678400 ;//1 month
						break;
					default:
						nDisplayTime = 900 ;//15 Minutes
						break;
				}
				return m_selItems;
			}
			finally
			{
				// Runs on every exit, including the early returns and exceptions, so browse nodes
				// never survive into the next call.
				itemTV.Nodes.Clear();
			}
		}
		//Invoke dialog bax
		internal ArrayList[] ShowDialog(Opc.Da.Server server,ref int refreshInterval, string szCulture)
		{
			// Single-list layout with no display-time picker; these controls are hidden before the
			// server check. m_DiagramMode is not set here, so xItem stays empty unless an earlier
			// call set a mode above 1.
			try
			{
				timeCB.Visible=false;
				label2.Visible=false;
				groupBox1.Visible=false;
				this.radioButtonScale1.Visible = false;
				this.radioButtonScale2.Visible = false;
				this.label6.Visible = false;
				this.label8.Visible = false;
				this.listBoxGroup2Items.Visible = false;
				splitter2.Visible = false;
				listBoxGroup1Items.Dock = DockStyle.Fill;
				//language resources
				if(server==null)
				{
					MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"),m_Res.GetString("MSG_INFO"),
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return null;
				}
				TordeVel.PELRAVELResources Res = new TordeVel.PELRAVELResources(szCulture);
				//change texts in form
				Res.ChangeTextInForm(this);
				//Init vars
				tbRefresh.Text=refreshInterval.ToString();
				//Init Server for browsing
				m_server = server;
				m_filters = new Opc.Da.BrowseFilters();
				m_filters.ReturnAllProperties = false;
				m_filters.ReturnPropertyValues = false;
				//build initial tree
				itemTV.Nodes.Clear();            
				itemTV.Nodes.Add(m_server.Name);
				TreeNode root = itemTV.Nodes[0];
				Browse(root);	
			
				listBoxGroup1Items.Items.Clear();
				listBoxGroup2Items.Items.Clear();

				//Show the Dialognow
				if(ShowDialog()!=DialogResult.OK)
					return null;

				// Picks made in the dialog are appended to m_selItemsGroup1 and m_selItemsGroup2,
				// which this overload does not recreate before showing.
				if(m_selItemsGroup1.Count==0 && m_selItemsGroup2.Count==0)
					return null;
		    
				m_selItems[0]=m_selItemsGroup1;
				m_selItems[1]=m_selItemsGroup2;

				//Set refresh interval value
				string strRefreshTime=tbRefresh.Text.Trim();
				int nRefresh;
				if(strRefreshTime!=null 
					&& strRefreshTime.Length>0 
					&& Char.IsNumber(strRefreshTime,0) == true
					&& Int32.TryParse(strRefreshTime, out nRefresh))
					refreshInterval = nRefresh;
				return m_selItems;
			}
			finally
			{
				itemTV.Nodes.Clear();
			}
		}

		/// <summary>
		/// Replaces the children of node with one level fetched from the server; a node tagged with
		/// a BrowseElement is browsed by its path and name, any other node by a null identifier
		/// (top level).
		/// </summary>
		private void Browse(
			TreeNode             node)
		{
			Opc.Da.BrowseElement element      = null;
			Opc.ItemIdentifier   itemID       = null;             

			try
			{   
				// check if the node has a coressponding element.
				if (node.Tag != null && node.Tag.GetType() == typeof(Opc.Da.BrowseElement))
				{
					element = (Opc.Da.BrowseElement)node.Tag;
					itemID = new Opc.ItemIdentifier();

					itemID.ItemPath =  element.ItemPath;
					itemID.ItemName =  element.ItemName;
				}

				// clear all children.
				node.Nodes.Clear(); 

				// browse the address space.
				Opc.Da.BrowsePosition position = null;

				// The returned continuation position is not followed, so the node shows only the
				// elements delivered by this single call.
				Opc.Da.BrowseElement[] elements = m_server.Browse(
					itemID,
					m_filters,
					out position);

				// add elements to tree.
				if (elements != null)
				{       
					foreach(Opc.Da.BrowseElement child in elements)
					{
						AddBrowseElement(node, child);
					}

					// expand node.
					node.Expand();
				}
			}
			catch (Exception exception)
			{
				// On failure the node is left with its children already cleared, so the
				// placeholder and expand glyph are gone.
				MessageBox.Show(exception.Message);
			}
		}
		//Initialize browsing to OPC-Server		
		internal void Initialize(Opc.Da.Server server) 
		{
			//language resources
			if(server==null)
			{
				MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"),m_Res.GetString("MSG_INFO"),
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return ; /*returntype void*/
			}
			// Shows the dialog for browsing only; no picks are returned and the tree is cleared
			// afterwards.
			m_server = server;
			Opc.Da.BrowseFilters filters = new Opc.Da.BrowseFilters();
			filters.ReturnAllProperties = true;
			filters.ReturnPropertyValues = true;
  
			listBoxGroup1Items.Items.Clear();
			listBoxGroup2Items.Items.Clear();

			//Show the Dialognow
			ShowDialog();

			itemTV.Nodes.Clear();
		}
		#endregion	

		#region General Events handler				

		private void itemTV_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode node = itemTV.SelectedNode;
			// Keeps the context-menu entries in step with the node just selected.
			PickCheckPopUpMenu(node);
		}

		private void itemTV_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			TreeNode node = e.Node;
				
			// don't browse node already loaded.
			if (IsBrowseElementNode(node))
			{
				// A first child with empty text is the placeholder from AddBrowseElement, meaning
				// this level has not been loaded yet; loaded nodes are not browsed again.
				if (node.Nodes.Count >= 1 && node.Nodes[0].Text == "")
				{
					Browse(node);
				}
			}
		}

		private void itemTV_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode node = itemTV.SelectedNode;
			PickNode(node);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it and ends the blocking ShowDialog
			// call.
			DialogResult  = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;			
		}

		private void listBoxGroup1Items_SelectedIndexChanged(object sender, System.EventArgs e)
		{}
		#endregion

		#region Events Browse Tree
		private bool IsBrowseElementNode(TreeNode node)
		{
			if (node == null || node.Tag == null) return false;
			// Exact type match, so a node with no Tag, such as the root or a placeholder, is not a
			// browse node.
			return (node.Tag.GetType() == typeof(Opc.Da.BrowseElement));
		}

		private void AddBrowseElement(TreeNode parent, Opc.Da.BrowseElement element)
		{
			TreeNode node = new TreeNode(element.Name);

			// save the browse element as the tag.
			node.Tag = element;                

			// mark the eleemnt as having children which will load on demand.
			if (element.HasChildren)
			{
				// An empty child gives the node an expand glyph; itemTV_BeforeExpand replaces it
				// with real children.
				node.Nodes.Add(new TreeNode());
			}

			// add element to tree.
			parent.Nodes.Add(node);
		}
		#endregion

		#region Events load and save				

		private void loadFromFileToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog openFileDialog1 = new OpenFileDialog();
				// Item files live under the configured base folder in an Application subfolder,
				// which is created if it is missing.
				openFileDialog1.InitialDirectory = @m_ConfigData.CnfData.szBaseDir +@"\Application";
				if(!Directory.Exists(openFileDialog1.InitialDirectory)) Directory.CreateDirectory(openFileDialog1.InitialDirectory);
				openFileDialog1.RestoreDirectory = true;
				openFileDialog1.CheckFileExists =true;
				openFileDialog1.CheckPathExists = true;
				openFileDialog1.DefaultExt=".act.txt";
				openFileDialog1.Filter = m_Res.GetString("ITEM_FILES") + " (*.act.txt)|*.act.txt";
				openFileDialog1.Title = m_Res.GetString("LOAD_ITEMFILE");
				openFileDialog1.Multiselect = false;
				openFileDialog1.ValidateNames = true;
				openFileDialog1.FileName="";
				if(openFileDialog1.ShowDialog()==DialogResult.OK)
				{
					// A name must be longer than one character after trimming before the file is
					// opened.
					if(openFileDialog1.FileName!=null && openFileDialog1.FileName.Trim().Length>1)
					{
						using(StreamReader myStream=new StreamReader(openFileDialog1.FileName))
						{
							string line;				
							//erst hier readline
							while((line=myStream.ReadLine())!=null && line.Trim()!="")
							{
								// Each trimmed line serves as both item name and item path.
								// Entries are appended to group 1 whatever the radio buttons say,
								// and the list is not cleared first, so loading the same file
								// twice doubles its entries.
								Opc.ItemIdentifier itemID = new Opc.ItemIdentifier(line.Trim());
								itemID.ItemName=line.Trim();
								itemID.ItemPath=line.Trim();
								m_selItemsGroup1.Add(itemID);
								listBoxGroup1Items.Items.Add(line.Trim());
							}				
						}
					}                    
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Exception", 
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void SaveToFileMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				SaveFileDialog SaveFileDialog1 = new SaveFileDialog();
				SaveFileDialog1.InitialDirectory = @m_ConfigData.CnfData.szBaseDir +@"\Application";
				if(!Directory.Exists(SaveFileDialog1.InitialDirectory)) Directory.CreateDirectory(SaveFileDialog1.InitialDirectory);
				SaveFileDialog1.RestoreDirectory = true;
				// The chosen file need not exist; the StreamWriter creates it or overwrites an
				// existing one.
				SaveFileDialog1.CheckFileExists =false;
				SaveFileDialog1.CheckPathExists = true;
				SaveFileDialog1.DefaultExt = ".act.txt";
				SaveFileDialog1.Filter = m_Res.GetString("ITEM_FILES") + " (*.act.txt)|*.act.txt";
				SaveFileDialog1.Title = m_Res.GetString("LOAD_ITEMFILE");
				SaveFileDialog1.ValidateNames = true;
				SaveFileDialog1.FileName = "";
				if(SaveFileDialog1.ShowDialog()==DialogResult.OK)
				{
					if(SaveFileDialog1.FileName!=null && SaveFileDialog1.FileName.Trim().Length>1)
					{
						using(StreamWriter myStream=new StreamWriter(SaveFileDialog1.FileName))
						{
							// Writes the trimmed text of every group 1 entry, one per line,
							// skipping blank ones; the cast holds because PickNode and the loader
							// add only strings.
							foreach (string item in this.listBoxGroup1Items.Items)
							{
								if(item.Trim()!="")
								{
									myStream.WriteLine(item.Trim());
								}
							}				
						}
					}                    
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Exception", 
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void PickMI_Click(object sender, System.EventArgs e)
		{
			TreeNode node = itemTV.SelectedNode;
			PickNode(node);
		}

		private void PickChildrenMI_Click(object sender, System.EventArgs e)
		{
			TreeNode node = itemTV.SelectedNode;
			if(node!=null)
			{
				// Only children already loaded are visited; a placeholder child has no Tag and is
				// skipped by PickNode.
				foreach (TreeNode tn in node.Nodes)
				{
					PickNode(tn);
				}
			}
		}

		/// <summary>
		/// Adds a node to the list chosen by the radio buttons if it carries a BrowseElement marked
		/// IsItem; branches are ignored, and the same item may be added more than once.
		/// </summary>
		private void PickNode(TreeNode node)
		{
			if(node!=null && IsBrowseElementNode(node))
			{
				Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Tag;
				if (element.IsItem) 
				{	
					
					Opc.ItemIdentifier item = new Opc.ItemIdentifier(element.ItemPath,element.ItemName);
		   
					// add item.
					if (item != null)
					{
						if(radioButtonScale1.Checked == true)
						{
							listBoxGroup1Items.Items.Add(item.ItemName);
							m_selItemsGroup1.Add(item);


							// In modes above 1 the first entry of group 1 is the X-axis item, e.g.
							// after picking A then B, xItem shows A.
							if(listBoxGroup1Items.Items.Count>0 && m_DiagramMode>1 )
								xItem.Text =  (string)listBoxGroup1Items.Items[0];
							else
								xItem.Text ="";
						}
						else
						{
							listBoxGroup2Items.Items.Add(item.ItemName);
							m_selItemsGroup2.Add(item);
						}
					}                   
				}
			}
		}

		/// <summary>
		/// Index 0 is the Pick entry and index 1 is Pick children, following the designer order;
		/// both start disabled.
		/// </summary>
		private void PickCheckPopUpMenu(TreeNode node)
		{
			PopUpMenu.Items[0].Enabled = false;
			PopUpMenu.Items[1].Enabled = false;
			if(node!=null)
			{
				// Pick children is enabled only when children are loaded and the first child is an
				// item; the other children are not checked. An unexpanded branch has a blank
				// placeholder first child, so neither entry is enabled for it.
				if(node.Nodes.Count>=1 && node.Nodes[0].Text != "")
				{
					if(IsBrowseElementNode(node.Nodes[0])==true)
					{
						Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Nodes[0].Tag;
						if (element.IsItem) 
						{
							(PopUpMenu.Items[1]).Enabled = true;	
						}
					}
				}
				else if(node.Nodes.Count<1 && IsBrowseElementNode(node)==true)
				{					
					Opc.Da.BrowseElement element = (Opc.Da.BrowseElement)node.Tag;
					if (element.IsItem) 
					{
						(PopUpMenu.Items[0]).Enabled = true;	
					}
				}
			}
		}

		private void listBoxGroup1Items_DoubleClick(object sender, System.EventArgs e)
		{
			// The count check guards against a list box index that has no matching ArrayList
			// entry.
			if(listBoxGroup1Items.SelectedIndex>=0 && m_selItemsGroup1.Count>listBoxGroup1Items.SelectedIndex)
			{
				m_selItemsGroup1.RemoveAt(listBoxGroup1Items.SelectedIndex);
				listBoxGroup1Items.Items.RemoveAt(listBoxGroup1Items.SelectedIndex);
			}

			// Recomputed after removal, so removing the first entry promotes the next one to
			// X-axis item.
			if(listBoxGroup1Items.Items.Count>0 && m_DiagramMode>1 )
				xItem.Text =  (string)listBoxGroup1Items.Items[0];
			else
				xItem.Text ="";
		}

		private void listBoxGroup2Items_DoubleClick(object sender, System.EventArgs e)
		{
			if(listBoxGroup2Items.SelectedIndex>=0 && m_selItemsGroup2.Count>listBoxGroup2Items.SelectedIndex)
			{
				m_selItemsGroup2.RemoveAt(listBoxGroup2Items.SelectedIndex);
				listBoxGroup2Items.Items.RemoveAt(listBoxGroup2Items.SelectedIndex);
			}

		}
		#endregion


		#region code generated by VS designer

		/// <summary>
		/// Builds the controls and wires the event handlers. PickCheckPopUpMenu relies on the order
		/// of the PopUpMenu items, and the timeCB entries follow the order of the switch in the
		/// first ShowDialog overload.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.itemTV = new System.Windows.Forms.TreeView();
            this.PopUpMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PickMI = new System.Windows.Forms.ToolStripMenuItem();
            this.PickChildrenMI = new System.Windows.Forms.ToolStripMenuItem();
            this.listboxPanel = new System.Windows.Forms.Panel();
            this.listBoxGroup2Items = new System.Windows.Forms.ListBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.LoadFromFileMI = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveToFileMI = new System.Windows.Forms.ToolStripMenuItem();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.listBoxGroup1Items = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.xItem = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.timeCB = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbRefresh = new System.Windows.Forms.TextBox();
            this.radioButtonScale1 = new System.Windows.Forms.RadioButton();
            this.radioButtonScale2 = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.leftPanel.SuspendLayout();
            this.PopUpMenu.SuspendLayout();
            this.listboxPanel.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(352, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(16, 631);
            this.splitter1.TabIndex = 8;
            this.splitter1.TabStop = false;
            // 
            // leftPanel
            // 
            this.leftPanel.AutoScroll = true;
            this.leftPanel.Controls.Add(this.itemTV);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Location = new System.Drawing.Point(0, 0);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(352, 631);
            this.leftPanel.TabIndex = 7;
            // 
            // itemTV
            // 
            this.itemTV.ContextMenuStrip = this.PopUpMenu;
            this.itemTV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemTV.Location = new System.Drawing.Point(0, 0);
            this.itemTV.Name = "itemTV";
            this.itemTV.Size = new System.Drawing.Size(352, 631);
            this.itemTV.TabIndex = 0;
            this.itemTV.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.itemTV_BeforeExpand);
            this.itemTV.DoubleClick += new System.EventHandler(this.itemTV_DoubleClick);
            this.itemTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.itemTV_AfterSelect);
            // 
            // PopUpMenu
            // 
            this.PopUpMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PickMI,
            this.PickChildrenMI});
            this.PopUpMenu.Name = "PopUpMenu";
            this.PopUpMenu.Size = new System.Drawing.Size(157, 48);
            // 
            // PickMI
            // 
            this.PickMI.Name = "PickMI";
            this.PickMI.Size = new System.Drawing.Size(156, 22);
            this.PickMI.Text = "Select";
            this.PickMI.Click += new System.EventHandler(this.PickMI_Click);
            // 
            // PickChildrenMI
            // 
            this.PickChildrenMI.Name = "PickChildrenMI";
            this.PickChildrenMI.Size = new System.Drawing.Size(156, 22);
            this.PickChildrenMI.Text = "Select Children";
            this.PickChildrenMI.Click += new System.EventHandler(this.PickChildrenMI_Click);
            // 
            // listboxPanel
            // 
            this.listboxPanel.Controls.Add(this.listBoxGroup2Items);
            this.listboxPanel.Controls.Add(this.splitter2);
            this.listboxPanel.Controls.Add(this.listBoxGroup1Items);
            this.listboxPanel.Controls.Add(this.label1);
            this.listboxPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.listboxPanel.Location = new System.Drawing.Point(368, 0);
            this.listboxPanel.Name = "listboxPanel";
            this.listboxPanel.Size = new System.Drawing.Size(320, 631);
            this.listboxPanel.TabIndex = 9;
            // 
            // listBoxGroup2Items
            // 
            this.listBoxGroup2Items.ContextMenuStrip = this.contextMenuStrip1;
            this.listBoxGroup2Items.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxGroup2Items.HorizontalScrollbar = true;
            this.listBoxGroup2Items.Location = new System.Drawing.Point(0, 334);
            this.listBoxGroup2Items.Name = "listBoxGroup2Items";
            this.listBoxGroup2Items.Size = new System.Drawing.Size(320, 290);
            this.listBoxGroup2Items.TabIndex = 7;
            this.listBoxGroup2Items.DoubleClick += new System.EventHandler(this.listBoxGroup2Items_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoadFromFileMI,
            this.SaveToFileMI});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(155, 48);
            // 
            // LoadFromFileMI
            // 
            this.LoadFromFileMI.Name = "LoadFromFileMI";
            this.LoadFromFileMI.Size = new System.Drawing.Size(154, 22);
            this.LoadFromFileMI.Text = "Load From File";
            this.LoadFromFileMI.Click += new System.EventHandler(this.loadFromFileToolStripMenuItem_Click);
            // 
            // SaveToFileMI
            // 
            this.SaveToFileMI.Name = "SaveToFileMI";
            this.SaveToFileMI.Size = new System.Drawing.Size(154, 22);
            this.SaveToFileMI.Text = "Save to File";
            this.SaveToFileMI.Click += new System.EventHandler(this.SaveToFileMI_Click);
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 314);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(320, 20);
            this.splitter2.TabIndex = 6;
            this.splitter2.TabStop = false;
            // 
            // listBoxGroup1Items
            // 
            this.listBoxGroup1Items.ContextMenuStrip = this.contextMenuStrip1;
            this.listBoxGroup1Items.Dock = System.Windows.Forms.DockStyle.Top;
            this.listBoxGroup1Items.HorizontalScrollbar = true;
            this.listBoxGroup1Items.Location = new System.Drawing.Point(0, 24);
            this.listBoxGroup1Items.Name = "listBoxGroup1Items";
            this.listBoxGroup1Items.Size = new System.Drawing.Size(320, 290);
            this.listBoxGroup1Items.TabIndex = 5;
            this.listBoxGroup1Items.DoubleClick += new System.EventHandler(this.listBoxGroup1Items_DoubleClick);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(320, 24);
            this.label1.TabIndex = 0;
            this.label1.Tag = "Res=LBL_SELITEMS";
            this.label1.Text = "Ausgewählte Items";
            // 
            // splitter3
            // 
            this.splitter3.Location = new System.Drawing.Point(688, 0);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(16, 631);
            this.splitter3.TabIndex = 10;
            this.splitter3.TabStop = false;
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.groupBox1);
            this.rightPanel.Controls.Add(this.groupBox3);
            this.rightPanel.Controls.Add(this.groupBox2);
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightPanel.Location = new System.Drawing.Point(704, 0);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(242, 631);
            this.rightPanel.TabIndex = 11;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.xItem);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 184);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(242, 135);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Res=LBL_OPTIONS";
            this.groupBox1.Text = "Optionen";
            // 
            // xItem
            // 
            this.xItem.BackColor = System.Drawing.Color.White;
            this.xItem.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.xItem.Location = new System.Drawing.Point(6, 41);
            this.xItem.Name = "xItem";
            this.xItem.Size = new System.Drawing.Size(230, 24);
            this.xItem.TabIndex = 4;
            this.xItem.Tag = "";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(68, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 16);
            this.label7.TabIndex = 3;
            this.label7.Tag = "Res=LBL_ITEMXAXIS";
            this.label7.Text = "Item X-Achse";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonCancel);
            this.groupBox3.Controls.Add(this.buttonOK);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox3.Location = new System.Drawing.Point(0, 515);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(242, 116);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(134, 39);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(96, 40);
            this.buttonCancel.TabIndex = 23;
            this.buttonCancel.Tag = "Res=BTN_CANCEL";
            this.buttonCancel.Text = "Abbruch";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(11, 39);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(96, 40);
            this.buttonOK.TabIndex = 22;
            this.buttonOK.Tag = "Res=BTN_OK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.timeCB);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.tbRefresh);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(242, 184);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Tag = "Res=LBL_OPTIONS";
            this.groupBox2.Text = "Optionen";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Enabled = false;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(68, 76);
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
            this.timeCB.Location = new System.Drawing.Point(46, 101);
            this.timeCB.Name = "timeCB";
            this.timeCB.Size = new System.Drawing.Size(138, 21);
            this.timeCB.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(181, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "ms";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 3;
            this.label3.Tag = "Res=LBL_REFRESH";
            this.label3.Text = "Refresh-interval";
            // 
            // tbRefresh
            // 
            this.tbRefresh.Location = new System.Drawing.Point(112, 32);
            this.tbRefresh.Name = "tbRefresh";
            this.tbRefresh.Size = new System.Drawing.Size(62, 20);
            this.tbRefresh.TabIndex = 2;
            this.tbRefresh.Text = "5000";
            // 
            // radioButtonScale1
            // 
            this.radioButtonScale1.AutoSize = true;
            this.radioButtonScale1.Checked = true;
            this.radioButtonScale1.Location = new System.Drawing.Point(354, 145);
            this.radioButtonScale1.Name = "radioButtonScale1";
            this.radioButtonScale1.Size = new System.Drawing.Size(14, 13);
            this.radioButtonScale1.TabIndex = 12;
            this.radioButtonScale1.TabStop = true;
            this.radioButtonScale1.UseVisualStyleBackColor = true;
            // 
            // radioButtonScale2
            // 
            this.radioButtonScale2.AutoSize = true;
            this.radioButtonScale2.Location = new System.Drawing.Point(354, 437);
            this.radioButtonScale2.Name = "radioButtonScale2";
            this.radioButtonScale2.Size = new System.Drawing.Size(14, 13);
            this.radioButtonScale2.TabIndex = 13;
            this.radioButtonScale2.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(353, 332);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(14, 91);
            this.label8.TabIndex = 22;
            this.label8.Text = "S\r\nk\r\na\r\nl\r\na\r\n\r\n2";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(353, 38);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(14, 91);
            this.label6.TabIndex = 21;
            this.label6.Text = "S\r\nk\r\na\r\nl\r\na\r\n\r\n1";
            // 
            // SelectDiaItems
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(946, 631);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.radioButtonScale2);
            this.Controls.Add(this.radioButtonScale1);
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.splitter3);
            this.Controls.Add(this.listboxPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.leftPanel);
            this.Name = "SelectDiaItems";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=SELITEMS";
            this.Text = "Select items";
            this.leftPanel.ResumeLayout(false);
            this.PopUpMenu.ResumeLayout(false);
            this.listboxPanel.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.rightPanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

	}
}
