using System;
using System.Collections;

namespace SytaLin
{
    /// <summary>
    /// A node of the server's address space. The root has no parent and no name; each node's item
    /// id is its browse path unless a link gave it another.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BrowseElement
    {
        private BrowseElement m_parent = null;
        private string m_name = null;
        private string m_itemID = null;
        private string m_separator = null;
        private ArrayList m_children = new ArrayList();

        public BrowseElement(BrowseElement parent, string name)
        {
            m_parent = parent;
            m_name = name;
        }

        public string Name { get { return m_name; } }
        public string ItemID { get { return m_itemID; } }
        public int Count { get { return m_children.Count; } }
        public BrowseElement Child(int index) { return (BrowseElement)m_children[index]; }

        /// <summary>The separator of the tree (kept at the root; "/" when none is set).</summary>
        public string Separator
        {
            get
            {
                if (m_parent != null) return m_parent.Separator;
                return String.IsNullOrEmpty(m_separator) ? "/" : m_separator;
            }
            set { if (m_parent != null) m_parent.Separator = value; else m_separator = value; }
        }

        /// <summary>The names from the root to this node, joined by the separator.</summary>
        public string BrowsePath
        {
            get
            {
                if (m_parent == null) return "";
                string parentPath = m_parent.BrowsePath;
                return parentPath.Length == 0 ? m_name : parentPath + Separator + m_name;
            }
        }

        /// <summary>The node at the path below this one, or null.</summary>
        public BrowseElement Find(string browsePath)
        {
            BrowseElement element = this;
            foreach (string name in browsePath.Split(new string[] { Separator }, StringSplitOptions.None))
            {
                BrowseElement found = null;
                foreach (BrowseElement child in element.m_children)
                {
                    if (child.m_name == name) { found = child; break; }
                }
                if (found == null) return null;
                element = found;
            }
            return element;
        }

        /// <summary>Adds the path's nodes that are missing; the last node gets the path as item id.</summary>
        public BrowseElement Insert(string browsePath)
        {
            return Insert(browsePath, browsePath);
        }

        /// <summary>Adds the path's nodes that are missing; the last node links to itemID.</summary>
        public BrowseElement Insert(string browsePath, string itemID)
        {
            if (String.IsNullOrEmpty(browsePath)) return null;
            BrowseElement element = this;
            foreach (string name in browsePath.Split(new string[] { Separator }, StringSplitOptions.None))
            {
                BrowseElement found = null;
                foreach (BrowseElement child in element.m_children)
                {
                    if (child.m_name == name) { found = child; break; }
                }
                if (found == null)
                {
                    found = new BrowseElement(element, name);
                    found.m_itemID = found.BrowsePath;
                    element.m_children.Add(found);
                }
                element = found;
            }
            element.m_itemID = itemID;
            return element;
        }

        /// <summary>Takes this node, with its children, out of the tree.</summary>
        public void Remove()
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = null;
        }
    }
}
