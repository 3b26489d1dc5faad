/*
 * Shows a tree of device items read from a Jet database and lets the user pick one, returning its
 * item name and PID. Each constructor stores the incoming value and loads the program
 * configuration. ReadDeviceItems then fills m_dt from the configured ".cdb" file, and Init adds
 * the root node and calls ReadAllItems. ReadAllItems builds a slash path for each permitted row
 * with a positive PID and passes it to the recursive AddToTreeNode. Selecting a leaf copies its
 * PID and its path below the root into the text boxes. OK stores both, and Value or Value2 reads
 * them back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Data;

namespace NorlaRel
{
	/// <summary>
	/// Summary description for SelectItemAndPid.
	/// </summary>
	public class SelectItemAndPid : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Bit mask ANDed with each row's Accessrights column; a row is shown only if they share a
		/// bit, so 3 accepts rows with bit 0 or bit 1 set.
		/// </summary>
		private byte m_ReqAccessRights = 3;
		/// <summary>
		/// Stays -1 unless a constructor or okBTN_Click sets it.
		/// </summary>
		private int m_nPid = -1;
		private ITEMANDPID m_Value = new ITEMANDPID();
		/// <summary>
		/// Kept so Value2 can return the caller's ReductionMode unchanged.
		/// </summary>
		private HISITEMANDPID m_Value2 = new HISITEMANDPID();
		/// <summary>
		/// Used to initialise the configuration, then replaced by the configured DefaultLocale
		/// before Init creates the resources.
		/// </summary>
		private string m_CultureString = "de";

		public SelectItemAndPid(ITEMANDPID value)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				m_Value = value;
				m_szItem = value.ItemName;
				m_nPid = value.Pid;
				m_bHisItems = false;

				// Must run before Init, which clears and fills tv.
				InitializeComponent();

				TordeVel.ProgramConfig iniConfig = new TordeVel.ProgramConfig();
				// If configuration loading fails, the dialog still opens with an empty tree.
				if( iniConfig.Init( ref m_ConfigData, Application.StartupPath, "MSI-NICE", m_CultureString ) )
				{
					m_cnfData = m_ConfigData.CnfData;
					m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;

					ReadDeviceItems();
					Init(m_bHisItems);
				}
			}
			catch( Exception ex )
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand); 
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Same flow as the other constructor, but m_bHisItems makes the tree group rows by
		/// Historiengruppe and makes selection drop that group segment.
		/// </summary>
		public SelectItemAndPid(HISITEMANDPID value)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				m_Value2 = value;
				m_szItem = value.ItemName;
				m_nPid = value.Pid;
				m_bHisItems = true;

				InitializeComponent();

				TordeVel.ProgramConfig iniConfig = new TordeVel.ProgramConfig();
				if( iniConfig.Init( ref m_ConfigData, Application.StartupPath, "MSI-NICE", m_CultureString ) )
				{
					m_cnfData = m_ConfigData.CnfData;
					m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;

					ReadDeviceItems();
					Init(m_bHisItems);
				}
			}
			catch( Exception ex )
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand); 
			}
			this.Cursor = Cursors.Default;
		}


		private void Init(bool bHisItems)
		{
		
			m_ReqAccessRights = 3;

			try
			{
				this.Cursor = Cursors.WaitCursor;

				res = new TordeVel.MSIResources(m_CultureString);
				res.ChangeTextInForm(this);

				// The root text matters: ReadAllItems uses Nodes[0] as the root, and
				// tv_AfterSelect cuts FullPath at "Items/" or "HisItems/".
				tv.Nodes.Clear();
				if(!bHisItems)
				{
					tv.Nodes.Add("Items");
				}
				else
				{
					tv.Nodes.Add("HisItems");
				}
				ReadAllItems(bHisItems);

			}
			catch
			{
			}
			this.Cursor = Cursors.Default;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pidTextBox = new System.Windows.Forms.TextBox();
			this.cancelBTN = new System.Windows.Forms.Button();
			this.itemTextBox = new System.Windows.Forms.TextBox();
			this.okBTN = new System.Windows.Forms.Button();
			this.tv = new System.Windows.Forms.TreeView();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(11, 200);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(192, 24);
			this.label2.TabIndex = 3;
			this.label2.Tag = "Res=LBL_PID";
			this.label2.Text = "PID";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(11, 106);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(192, 24);
			this.label1.TabIndex = 2;
			this.label1.Tag = "Res=LBL_ITEM";
			this.label1.Text = "Item";
			// 
			// pidTextBox
			// 
			this.pidTextBox.Enabled = false;
			this.pidTextBox.Location = new System.Drawing.Point(11, 232);
			this.pidTextBox.Name = "pidTextBox";
			this.pidTextBox.Size = new System.Drawing.Size(290, 20);
			this.pidTextBox.TabIndex = 1;
			// 
			// cancelBTN
			// 
			this.cancelBTN.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBTN.Location = new System.Drawing.Point(312, 16);
			this.cancelBTN.Name = "cancelBTN";
			this.cancelBTN.Size = new System.Drawing.Size(120, 40);
			this.cancelBTN.TabIndex = 1;
			this.cancelBTN.Tag = "Res=BTN_CANCEL";
			this.cancelBTN.Text = "Abbruch";
			this.cancelBTN.Click += new System.EventHandler(this.cancelBTN_Click);
			// 
			// itemTextBox
			// 
			this.itemTextBox.Enabled = false;
			this.itemTextBox.Location = new System.Drawing.Point(11, 131);
			this.itemTextBox.Name = "itemTextBox";
			this.itemTextBox.Size = new System.Drawing.Size(290, 20);
			this.itemTextBox.TabIndex = 0;
			// 
			// okBTN
			// 
			this.okBTN.Location = new System.Drawing.Point(104, 16);
			this.okBTN.Name = "okBTN";
			this.okBTN.Size = new System.Drawing.Size(120, 40);
			this.okBTN.TabIndex = 0;
			this.okBTN.Tag = "Res=BTN_OK";
			this.okBTN.Text = "OK";
			this.okBTN.Click += new System.EventHandler(this.okBTN_Click);
			// 
			// tv
			// 
			this.tv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tv.Location = new System.Drawing.Point(0, 0);
			this.tv.Name = "tv";
			this.tv.Size = new System.Drawing.Size(328, 566);
			this.tv.TabIndex = 0;
			this.tv.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_AfterSelect);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.label2);
			this.panel3.Controls.Add(this.label1);
			this.panel3.Controls.Add(this.pidTextBox);
			this.panel3.Controls.Add(this.itemTextBox);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(328, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(321, 566);
			this.panel3.TabIndex = 5;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tv);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(328, 566);
			this.panel2.TabIndex = 4;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cancelBTN);
			this.panel1.Controls.Add(this.okBTN);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 566);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(649, 72);
			this.panel1.TabIndex = 3;
			// 
			// SelectItemAndPid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(649, 638);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "SelectItemAndPid";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SelectItemAndPid";
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		//  Read the necessary items and device data
		////////////////////////////////////////////
		private void ReadDeviceItems()
		{
			// The trailing * supplies the PID, Accessrights and Historiengruppe columns read in
			// ReadAllItems.
			string szSelect = "SELECT Hierachie,ItemName,GeraeteFamilie,Interfacenummer,Adresse,Beschreibung,* FROM Items ORDER BY Itemname";

			string szConfigFile = "";
			// For example, szBaseDir "C:\Base", szDataDir "Data" and szName "Plant" give
			// "C:\Base\Data\Plant.cdb".
			szConfigFile = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir + "\\" + m_cnfData.szName + ".cdb";
			
			try
			{
				
				// The adapter doubles as a loaded marker, so a second call does not refill m_dt.
				if( m_daItem == null )
				{
					m_conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + szConfigFile + ";";

					m_daItem = new System.Data.OleDb.OleDbDataAdapter(szSelect, m_conn );


					m_dt = new System.Data.DataTable("Items");
					m_daItem.Fill( m_dt );

					System.Data.OleDb.OleDbCommandBuilder objCommlandBuilder = new System.Data.OleDb.OleDbCommandBuilder(m_daItem);
					m_daItem.InsertCommand = objCommlandBuilder.GetInsertCommand();
					m_daItem.DeleteCommand = objCommlandBuilder.GetDeleteCommand(); 
					m_daItem.UpdateCommand = objCommlandBuilder.GetUpdateCommand();
				}
			}
			catch( Exception ex )
			{
				TordeVel.MESSAGE.Exception( ex.Message );
			}
		}

		private void ReadAllItems( bool bHisItems )
		{
			// If loading failed, the root node stays empty.
			if( m_dt == null)
			{
				return;
			}
			try
			{
				DataRow[] Rows;
				if(!bHisItems)
				{
					// The sort order sets the order in which siblings are inserted; history rows
					// sort by group first so each group's items cluster together.
					Rows = m_dt.Select("PID > 0", "Hierachie,Itemname,Interfacenummer,Adresse,PID");
				}
				else
				{
					Rows = m_dt.Select("PID > 0", "Historiengruppe,Hierachie,Itemname,Interfacenummer,Adresse,PID");
				}
				TreeNode RootNode = tv.Nodes[0];

				string szItem = null;
				foreach (DataRow r in Rows)
				{
					string szItemname		= Convert.ToString(r["Itemname"]);		
					string szHierachy		= Convert.ToString(r["Hierachie"]);		
					string szHistoryGroup	= Convert.ToString(r["Historiengruppe"]);		
					int PID					= Convert.ToInt32(r["PID"]);
					byte accessRights		= Convert.ToByte(r["Accessrights"]);
					// only if there are rights
					if( ((accessRights & m_ReqAccessRights) > 0 ) )
					{
						//Aufbau des Textbaumes aus den Gerätenamen usw
						if( szHierachy == "/" )
						{
							szItem = szItemname;
						}
						else if( szItemname.StartsWith("./", StringComparison.Ordinal) )
						{
							szItem = szHierachy + szItemname.Substring(2);
						}
						else if( szItemname.StartsWith("/", StringComparison.Ordinal) )
						{
							szItem = szHierachy + szItemname;
						}
						else
						{
							szItem = szItemname;
						}
						if(bHisItems)
						{
							// For example, group "G1" turns "Plant/Pump" into "G1/Plant/Pump".
							szItem = szHistoryGroup + "/" + szItem;
						}
						// For example, PID 42 gives "#PID42", which tv_AfterSelect parses back.
						string szTag = "#PID"+PID.ToString();

						AddToTreeNode(szItem, szTag, RootNode, 0, szItem);
					}
				} //foreach item
			}
			catch ( Exception e )
			{
				System.Windows.Forms.MessageBox.Show(e.Message, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			};
		}

		//fügt von einem String aus dem Betriebsmittelnamen als Node hinzu.
		//try to add a string from a device name as Node
		private void AddToTreeNode(string szItem, string szTag, System.Windows.Forms.TreeNode tn, int iRecursiveNo, string szOrgItem)
		{
			// Splits szItem at its first "/". The part before it becomes a folder node, reused if
			// a child with the same text exists. The rest recurses one level deeper. A leading "/"
			// yields a folder with empty text.
			int nCharPos = 0;
			nCharPos = szItem.IndexOf("/");
			if(nCharPos != -1)
			{
				// In AddToTreeNode werden alle Items nach "/" am "/" getrennt. Dann wird szUp und szDown neu aufgerufen und in den Nodes gesucht
				// all the items after "/" are separted after "/". szUp and szDown are newly called and they are searched in the nodes

				string szUp = szItem.Substring(0, nCharPos);
				string szDown = szItem.Substring(nCharPos+1);

				
			
				// Wird der Node an sich schon gefunden? Falls nicht muss man ihn noch in den MSINode schreiben
				// is the node already found? otherwise it is to be written in the MSINode

				TreeNode nodeLoop = null;
				foreach( TreeNode loopNode in tn.Nodes )
				{
					if(loopNode.Text == szUp)
					{
						nodeLoop = loopNode;
						break;
					}
				}

				if( nodeLoop == null )
				{
					nodeLoop = tn.Nodes.Add(szUp);
				}

				nodeLoop.ImageIndex = 0; // - image
				nodeLoop.SelectedImageIndex = 1; // * image
				nodeLoop.Tag = "PartOfName= ";

				// The folder Tag becomes "PartOfName= " plus the first iRecursiveNo+1 segments of
				// the whole path. For "A/B/Pump", A gets "PartOfName= A" and B gets "PartOfName=
				// A/B". It is rewritten each time a reused folder is visited.
				string szWork = szOrgItem;

				int i;
				for(  i = 0; i <= iRecursiveNo; i++ )
				{
					nCharPos = szWork.IndexOf("/");
					if(nCharPos != -1)
					{
						//for the first node, take only the device name
						if(i==0)
						{
							nodeLoop.Tag = (string)nodeLoop.Tag + szWork.Substring(0, nCharPos);
						}
						else
						{
							nodeLoop.Tag = (string)nodeLoop.Tag + "/" + szWork.Substring(0, nCharPos);
						}
						szWork = szWork.Substring(nCharPos+1);
					}
				}
				
				AddToTreeNode(szDown, szTag, nodeLoop, iRecursiveNo+1, szOrgItem);
			}
			else
			{
				// Die Position liegt im Blatt
				// the position is another leave
				
				TreeNode nodeLoop = tn.Nodes.Add(szItem);
				// Leaves are added without a lookup, so two rows with the same path give two
				// leaves, each with its own PID tag.
				nodeLoop.ImageIndex = 4; // data manager 
				nodeLoop.SelectedImageIndex = 5;
				nodeLoop.Tag = szTag;
			}
		}

		private void okBTN_Click(object sender, System.EventArgs e)
		{
			int nPid;
			// Nothing selected or a folder selected leaves the box empty, so OK keeps the dialog
			// open.
			if( !int.TryParse(pidTextBox.Text, out nPid) )
			{
				return;
			}
			m_szItem = itemTextBox.Text.Trim();
			m_nPid = nPid;
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void tv_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Only string tags are parsed. Folder tags contain no "#PID", so selecting a folder
			// clears both boxes.
			if( (e.Node.Tag != null)  )
			{

				if ( e.Node.Tag.GetType().ToString().Equals( typeof( String ).ToString() ) )
				{
					string szTag = (string)e.Node.Tag;
					string szFullPath = e.Node.FullPath;
					int nTagPos = szTag.IndexOf("#PID");
					if( nTagPos != -1)
					{
						pidTextBox.Text = szTag.Substring(nTagPos + 4);
						// FullPath joins node texts with the tree's PathSeparator, a backslash by
						// default, so backslashes inside names also become "/".
						szFullPath = szFullPath.Replace("\\","/");
						if(!m_bHisItems)
						{
							// For example, "Items/Plant/Pump" becomes "Plant/Pump". An empty first
							// folder from a leading slash gives "/Plant/Pump".
							nTagPos = szFullPath.IndexOf("Items/");
							if(nTagPos != -1)
							{
								itemTextBox.Text = szFullPath.Substring(nTagPos + 6);
							}
							else
							{
								itemTextBox.Text = "";
							}
						}
						else
						{
							nTagPos = szFullPath.IndexOf("HisItems/");
							if(nTagPos != -1)
							{
								// For example, "HisItems/G1/Plant/Pump" becomes "G1/Plant/Pump",
								// and dropping the group segment leaves "Plant/Pump".
								string szTest = szFullPath.Substring(nTagPos + 9);
								nTagPos = szTest.IndexOf("/");
								if(nTagPos != -1)
								{
									szTest = szTest.Substring(nTagPos +1);
								}
								itemTextBox.Text = szTest;
							}
							else
							{
								itemTextBox.Text = "";
							}
						}
					}
					else
					{
						pidTextBox.Text = "";
						itemTextBox.Text = "";
					}
				}
			}
		}


		public ITEMANDPID Value
		{
			get
			{
				// Built fresh on each read; before OK it holds the item name and PID passed to the
				// constructor.
				ITEMANDPID value = new ITEMANDPID();
				value.ItemName = m_szItem;
				value.Pid = m_nPid;
				return value;
			}
		}

		public HISITEMANDPID Value2
		{
			get
			{
				HISITEMANDPID value = new HISITEMANDPID();
				value.ItemName = m_szItem;
				value.Pid = m_nPid;
				value.ReductionMode = m_Value2.ReductionMode;
				return value;
			}
		}
		/// <summary>
		/// Supplies the directory and name parts of the database path.
		/// </summary>
		TordeVel.CONFIG m_cnfData;
		TordeVel.MSIResources res;
		string m_conn;

		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox pidTextBox;
		private System.Windows.Forms.Button cancelBTN;
		private System.Windows.Forms.TextBox itemTextBox;
		private System.Windows.Forms.Button okBTN;
		private System.Windows.Forms.TreeView tv;

		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Data.DataTable m_dt;
		private System.Data.OleDb.OleDbDataAdapter m_daItem;

		private string m_szItem;
		private bool m_bHisItems;
		TordeVel.MSICONFIGSTRUCT m_ConfigData;

		/// <summary>
		/// Cancel closes the dialog through the DialogResult.Cancel set on the button in
		/// InitializeComponent, not through this handler.
		/// </summary>
		private void cancelBTN_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
