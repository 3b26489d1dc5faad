/*
 * Fills a Windows Forms TreeView from an OLE DB configuration database. The four-argument
 * constructor stores the tree, project, database path and culture and loads localized strings.
 * NewInitCtrl then replaces project, path and image list and rebuilds the tree through Init. Init
 * opens the connection and reads every Items row into a flat list of slash-separated names via
 * ReadAllItems. It then creates a root node with a general node and an item node beneath it, and
 * AddToTreeNode turns each name into nested group nodes ending in a leaf under the item node. The
 * connection is opened and closed within each Init call.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using TordeVel;

namespace GardeRen
{
    public class ConfTV
    {
        /// <summary>
        /// Defaults only; the four-argument constructor and NewInitCtrl both overwrite project and
        /// source before Init reads them.
        /// </summary>
        String m_Project = "Standard";
        String m_Source = @"..\..\DATA\Standard.cdb";
        TreeView tV;
        String m_CultureString = "de";
        MSIResources res;
        ImageList m_imgList;

        public Hashtable m_Items;
        public Hashtable m_Hisgroups;
        public Hashtable m_CommIfcs;
    
        public ConfTV()
        {
        }

        /// <summary>
        /// NewInitCtrl depends on this constructor, since Init uses the tree and the resources set
        /// here; the default constructor leaves both unset.
        /// </summary>
        public ConfTV(TreeView treeV, String szProject, String sourceFile, String szCultureInfo)
        {
            tV = treeV;
            m_Project = szProject;
            m_Source = sourceFile;
            m_CultureString = szCultureInfo;
            res = new MSIResources(m_CultureString);
        }

        /// <summary>
        /// Can be called again to switch project: Init clears the tree first, so nodes from an
        /// earlier build don't remain.
        /// </summary>
        public void NewInitCtrl(String szProject, String sourceFile, ImageList imgList)
        {
            m_Project = szProject;
            m_Source = sourceFile;
            m_imgList = imgList;
            Init();
        }

        private void Init()
        {
            OleDbConnection conn = null;
            Hashtable hash = new Hashtable();

            // Cleared before the database is opened, so when opening fails the tree stays empty
            // rather than showing the previous project.
            tV.Nodes.Clear();
            conn = OpenConfigDatabase();
            if (conn != null)
            {
                int i = 0;
                TreeNode n;
                ArrayList itemName;
                
                // All names are read before any node is created; a read error is reported inside
                // ReadAllItems, which then returns only the rows read up to that point.
                itemName = ReadAllItems(conn);

                tV.ImageList = m_imgList;
                // Index 10 is the default image for nodes that set none of their own, which here
                // is only the root; every other node sets its indices.
                tV.ImageIndex = 10;
                tV.SelectedImageIndex = 10;
                
                tV.Nodes.Add(m_Project);
                // Tags mark the node kind: the root, general and item nodes get fixed strings,
                // group nodes get "PartOfName= " plus their path, and leaves get "Itemname= " plus
                // the full name.
                tV.Nodes[0].Tag = "MainNode";
                
                tV.Nodes[0].Nodes.Add(res.GetString("TVNODE_GENERAL"));
                tV.Nodes[0].Nodes[i].Tag = "GeneralNode";
                tV.Nodes[0].Nodes[i].ImageIndex = 2;
                tV.Nodes[0].Nodes[i].SelectedImageIndex = 2;

                tV.Nodes[0].Nodes.Add(res.GetString("TVNODE_OPCITEMS"));
                // i follows the index of the child just added, 0 for the general node and 1 for
                // the item node, so the indexer reaches the new node.
                i++;
                tV.Nodes[0].Nodes[i].Tag = "OPCItemNode";
                tV.Nodes[0].Nodes[i].ImageIndex = 0;
                tV.Nodes[0].Nodes[i].SelectedImageIndex = 1;
                n = tV.Nodes[0].Nodes[i];
                AddAllItemsToNodes(n,itemName);

                CloseConfigDatabase(conn);
            }
        }

        /// <summary>
        /// Returns an open connection that the caller must close, or null when opening throws or
        /// the connection isn't open afterwards; an exception's message goes to MESSAGE.Exception
        /// and is not rethrown.
        /// </summary>
        private OleDbConnection OpenConfigDatabase()
        {
            OleDbConnection conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_Source + ";User ID=Admin;Password=");
            try
            {
                conn.Open();
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    return conn;
                }
                else return null;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return null;
        }

        private void CloseConfigDatabase(OleDbConnection conn)
        {
            if (conn != null)
            {
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Turns each Items row into one slash-separated path for AddToTreeNode; the ORDER BY fixes
        /// the order in which leaves are appended to the tree.
        /// </summary>
        private ArrayList ReadAllItems(OleDbConnection conn)
        {
            OleDbCommand cmd = null;
            OleDbDataReader rd = null;
            ArrayList hash = new ArrayList();

            try
            {
                cmd = new OleDbCommand("Select * From Items ORDER BY GeraeteFamilie,Interfacenummer,Adresse,Hierachie,Itemname,PID", conn);
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    // ItemClass turns database nulls into empty strings, so Itemname is never null
                    // and the Length checks below guard every Substring.
                    ItemClass item = new ItemClass(rd);

                    // This test comes first, so under Hierachie "/" a name such as "Temp", or even
                    // one starting with "./" or "/", is kept as it is.
                    if (item.Hierachie == "/")
                    {
                        hash.Add(item.Itemname);        
                    }
                    else if (item.Itemname.Length > 2 && item.Itemname.Substring(0, 2) == "./")
                    {
                        // Drops only the dot: Hierachie "Plant/Pump" with "./Speed" gives
                        // "Plant/Pump/Speed".
                        hash.Add(item.Hierachie + item.Itemname.Substring(1));
                    }
                    else if (item.Itemname.Length > 1 && item.Itemname.Substring(0, 1) == "/")
                    {
                        // Hierachie "Plant" with "/Flow" gives "Plant/Flow".
                        hash.Add(item.Hierachie + item.Itemname);
                    }
                    else hash.Add(item.Itemname);
                }

                rd.Close();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                if (rd != null) rd.Close();
            }
            // After an exception the list still holds every name added before the failing row.
            return hash;
        }

        private void ReadAllItems(TreeNode tn, OleDbConnection conn)
        {
            OleDbCommand cmd = null;
            OleDbDataReader rd = null;
            try
            {
                cmd = new OleDbCommand("Select Itemname From Items ORDER BY Itemname", conn);
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    if (rd["Itemname"].GetType() != typeof(System.DBNull))
                    {
                        String itemName = (String)rd["Itemname"];
                        AddToTreeNode(itemName, "Itemname= " + itemName, tn, 0,itemName);
                    }
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                if (rd != null) rd.Close();
            }
        }

        private void AddAllItemsToNodes(TreeNode tn, Hashtable hashTable)
        {
            System.Collections.IDictionaryEnumerator enumer;
            try
            {
                enumer = hashTable.GetEnumerator();


                while (enumer.MoveNext())
                {
                    object obj = enumer.Value;
                    if (obj.GetType() == typeof(ItemClass))
                    {
                        ItemClass item = (ItemClass)obj;
                        string itemName = item.Itemname;
                        AddToTreeNode(itemName, "Itemname= " + itemName, tn, 0,itemName);
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }

        }

        /// <summary>
        /// Each name serves both as the path to split and as the original full name, starting at
        /// depth 0; null entries are skipped, and an exception stops the remaining names.
        /// </summary>
        private void AddAllItemsToNodes(TreeNode tn, ArrayList itemNames)
        {
            try
            {
                foreach (String itemName in itemNames)
                {
                    if (itemName != null)
                    {
                        AddToTreeNode(itemName, "Itemname= " + itemName, tn, 0, itemName);
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }

        }

        private Hashtable ReadAllCommInterfaces(OleDbConnection conn)
        {
            OleDbCommand cmd = null;
            OleDbDataReader rd = null;
            Hashtable itemInitHashtable = new Hashtable();
            try
            {
                cmd = new OleDbCommand("Select * From Interfaces ORDER BY Nr", conn);
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    CommIfc ifc = new CommIfc(rd);
                    itemInitHashtable.Add(ifc.Nr, ifc);
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                if (rd != null)rd.Close();
            }
            return itemInitHashtable;
        }

        /// <summary>
        /// Builds one level per call: the text before the first slash becomes a group node under tn
        /// and the rest is passed down one depth higher, until no slash remains and a leaf is
        /// added. Example "Plant/Pump/Speed": depth 0 gives group "Plant" tagged "PartOfName=
        /// Plant", depth 1 gives "Pump" tagged "PartOfName= Plant/Pump", then leaf "Speed" tagged
        /// "Itemname= Plant/Pump/Speed".
        /// </summary>
        private void AddToTreeNode(String szItem, String szTag, TreeNode tn, int iRecursiveNo, String szOrgItem)
        {
            int j = 0;
            j = szItem.IndexOf("/");
            if (j != -1)
            {   
                String itemPart = szItem.Substring(0,j);
                String tempStr = szItem.Substring(j + 1);
                TreeNode nodeItem = null;

                {
                    // Groups are matched by text among tn's direct children, so names sharing a
                    // prefix share group nodes; an existing leaf with the same text is reused as
                    // the group and takes the group's images and tag.
                    foreach (TreeNode subNode in tn.Nodes)
                    {
                        if (subNode.Text == itemPart)
                        {
                            nodeItem = subNode;
                            break;
                        }
                    }
                }

                if (nodeItem == null)
                {
                    nodeItem = tn.Nodes.Add(itemPart);
                }

                nodeItem.ImageIndex = 0;
                nodeItem.SelectedImageIndex = 1;
                nodeItem.Tag = "PartOfName= ";

                String tempOrgStr = szOrgItem;
                // Joins the first iRecursiveNo + 1 segments of the full name with slashes to give
                // this group's path; each level above consumed one slash, so IndexOf finds one on
                // every pass.
                for (int i = 0; i <= iRecursiveNo; i++)
                {
                    j = tempOrgStr.IndexOf("/");
                    if (j != -1)
                    {
                        if (i == 0)
                        {
                            nodeItem.Tag += (tempOrgStr.Substring(0,j));
                        }
                        else
                        {
                            nodeItem.Tag += "/" + tempOrgStr.Substring(0,j);    
                        }
                        tempOrgStr = tempOrgStr.Substring(j + 1);
                    }
                }

                AddToTreeNode(tempStr, szTag, nodeItem, iRecursiveNo + 1, szOrgItem);
            }
            else
            {
                // Leaves are always added, never matched, so two rows giving the same full name
                // yield two leaves.
                TreeNode tNode = tn.Nodes.Add(szItem);
                tNode.ImageIndex = 4;
                tNode.SelectedImageIndex = 5;
                tNode.Tag = szTag;
            }
        }

        private void AddHisGroupsToNode(TreeNode tn, OleDbConnection conn)
        {
            OleDbCommand cmd = null;
            OleDbDataReader rd = null;
            try
            {
                cmd = new OleDbCommand("Select * From HisGroups ORDER BY Historiengruppe", conn);
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    if (rd["Historiengruppe"].GetType() != typeof(System.DBNull))
                    {
                        String itemName = (String)rd["Historiengruppe"];
                        TreeNode tNode = tn.Nodes.Add(itemName);
                    }
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                if (rd != null) rd.Close();
            }
        }

        private void AddInterfacesToNode(TreeNode tn, Hashtable hashTable)
        {
            System.Collections.IDictionaryEnumerator enumer;
            Byte ifcNr = 0;
            try
            {
                enumer = hashTable.GetEnumerator();
                while (enumer.MoveNext())
                {
                    object obj = enumer.Value;
                    if (obj.GetType() == typeof(CommIfc))
                    {
                        CommIfc ifc = ((CommIfc)obj);
                        ifcNr = ifc.Nr;
                        tn.Nodes.Add("IFC" + ifcNr.ToString("00"));
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        private void AddInterfacesToNode(TreeNode tn, OleDbConnection conn)
        {
            OleDbCommand cmd = null;
            OleDbDataReader rd = null;
            Byte ifcNr = 0;
            try
            {
                cmd = new OleDbCommand("Select * From Interfaces ORDER BY Nr", conn);
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    if (rd["Nr"].GetType() != typeof(System.DBNull))
                    {
                        ifcNr = (Byte)rd["Nr"];
                        TreeNode tNode = tn.Nodes.Add("IFC" + ifcNr.ToString("00"));
                    }
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                if (rd != null) rd.Close();
            }
        }

        public event SelectEvent_EventHandler SelectEvent;

        private void tV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (SelectEvent != null) SelectEvent(sender, e);
        }


        private void tV_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            
        }
    }
}

namespace GardeRen
{
    /// <summary>The names of an item record, as the tree shows it.</summary>
    public class ItemClass
    {
        public string Hierachie;
        public string Itemname;

        /// <summary>
        /// Convert.ToString gives an empty string for a database null, so both fields are non-null
        /// after construction.
        /// </summary>
        public ItemClass(System.Data.IDataReader rd)
        {
            Hierachie = System.Convert.ToString(rd["Hierachie"]);
            Itemname = System.Convert.ToString(rd["Itemname"]);
        }
    }

    /// <summary>The number of an interface record.</summary>
    public class CommIfc
    {
        public byte Nr;

        /// <summary>
        /// Convert.ToByte throws for a database null or for a value outside 0 to 255.
        /// </summary>
        public CommIfc(System.Data.IDataReader rd)
        {
            Nr = System.Convert.ToByte(rd["Nr"]);
        }
    }
}
