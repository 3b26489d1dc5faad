/*
 * Runs a modal dialog for choosing history items, grouped under their history group, and the time
 * range to read them for. A ShowDialog overload fills the tree either from the item properties of
 * the given subscriptions or by walking the server's address space recursively. Picks from the
 * tree go into one or two selection lists, one per scale, and the selections are remembered in the
 * parallel ArrayLists plus m_SelNode. The start and end times come from the chosen input mode, the
 * masked boxes and the interval combo box. On OK the overload returns both lists and writes the
 * times, the group name and, in the reduction overload, the reduction mode back through its ref
 * parameters.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using TordeVel;
using Opc.Da;

namespace GALMEVIA
{
  internal partial class SelectHisItemsForm : Form
  {
    /// <summary>
    /// The order matters: controls must exist before their resource texts are swapped in. Setting
    /// SelectedIndex to 5 (one hour) fires timeComboBox_SelectedIndexChanged, which already
    /// rewrites both time boxes during construction.
    /// </summary>
    internal SelectHisItemsForm(MSICONFIGSTRUCT ConfigData, PELRAVELResources Res, string szCultureString)
    {
      m_CultureString = szCultureString;
      m_Res = Res;
      m_ConfigData = ConfigData;
      InitializeComponent();

      m_Res.ChangeTextInForm(this);
      ChangeTextInContextMenus();

      timeComboBox.SelectedIndex = 5;
    }

    /// <summary>
    /// The menu items are looked up by their control Name. This is done separately because
    /// ChangeTextInForm is handed only the form itself.
    /// </summary>
    private void ChangeTextInContextMenus()
    {
      PickMI.Text = m_Res.GetString(PickMI.Name);
      PickChildrenMI.Text = m_Res.GetString(PickChildrenMI.Name);
      LoadFromFileMI.Text = m_Res.GetString(LoadFromFileMI.Name);
      SaveToFileMI.Text = m_Res.GetString(SaveToFileMI.Name);
    }

    /// <summary>
    /// Diagram-mode overload. nMode 2 or 3 shows the x-axis group, whose label later shows the
    /// first item of list 1. A null server shows a warning and returns null without opening the
    /// dialog. Cancel also returns null, and in that case the ref arguments keep their values. The
    /// tree is cleared in finally on every exit path.
    /// </summary>
    internal System.Collections.ArrayList[] ShowDialog(Opc.Da.Server server, Opc.Da.Subscription[] subscriptions, ref System.DateTime dtStart, ref System.DateTime dtEnd, ref string HisGroupName, short nMode, bool bTwoScales)
    {
      try
      {
		if (server == null)
        {
          System.Windows.Forms.MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"), m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return null;
        }
        m_Server = server;
        m_Subscriptions = subscriptions;
        itemTV.Nodes.Clear();
        itemTV.Nodes.Add(m_Res.GetString("HISGROUPS"));
        TreeNode root = itemTV.Nodes[0];
        // When subscriptions exist, groups are built from their items' properties. Otherwise the
        // server is browsed recursively.
        if (m_Subscriptions != null && m_Subscriptions.Length > 0)
        {
            Browse(root);
        }
		else
        {
			InitTreeWithHisItems(root);
        }
        itemTV.Sort();
        listBoxGroup1Items.Items.Clear();
        listBoxGroup2Items.Items.Clear();
        // Selections start empty on every call, so any earlier picks are dropped.
        m_selItemsGroup1 = new ArrayList();
        m_selItemsGroup2 = new ArrayList();
        m_SelNode = null;
        maskedTextBoxStart.Text = dtStart.ToString();
        maskedTextBoxEnd.Text = dtEnd.ToString();
        ReductionCB.Visible = false;
		m_bTwoScales = bTwoScales;
        m_DiagramMode = nMode;
        if (nMode == 2 || nMode == 3)
        {
            groupBox5.Visible = true;
	    }
	    else
	    {
		    groupBox5.Visible = false;
	    }
		// With one scale the second list and its splitter are hidden, and list 1 is docked to fill
		// the panel.
		if (!bTwoScales) 
	    { 
            radioButtonScale1.Visible = false;
	        radioButtonScale2.Visible = false;
	        label6.Visible = false;
	        label8.Visible = false;
	        listBoxGroup2Items.Visible = false;
	        splitter2.Visible = false;
            listBoxGroup1Items.Dock = DockStyle.Fill;
	    }
	    else
	    {
	        radioButtonScale1.Visible = true;
	        radioButtonScale2.Visible = true;
	        label6.Visible = true;
	        label8.Visible = true;
            listBoxGroup2Items.Visible = true;
            splitter2.Visible = true;
        }
		if (this.ShowDialog() != DialogResult.OK)
        {
          return null;
        }
        // The returned array is the form's own field. Its two slots are replaced on the next
        // accepted dialog.
        m_selItems[0] = m_selItemsGroup1;
        m_selItems[1] = m_selItemsGroup2;
        GetStartAndEndTime(ref dtStart, ref dtEnd);
        // m_SelNode is the parent of the last picked item, which is a group node whose Tag is the
        // group name string.
        if (m_SelNode != null && m_SelNode.Tag.GetType() == typeof(string)) HisGroupName = (string)m_SelNode.Tag;
		return m_selItems;
      }
      finally
      {
        itemTV.Nodes.Clear();
      }
    }

    /// <summary>
    /// Reduction overload. It shows the reduction group box and hands the chosen REDUCTIONMODE back
    /// through ValMode. That is NONE on cancel and m_ValMode on OK. When there are two scales the
    /// group name comes back as null, because items may come from different groups.
    /// </summary>
    internal System.Collections.ArrayList[] ShowDialog(Opc.Da.Server server, Opc.Da.Subscription[] subscriptions, ref System.DateTime dtStart, ref System.DateTime dtEnd, ref string HisGroupName, ref TordeVel.REDUCTIONMODE ValMode, bool bTwoScales)
    {
      try
      {
        if (server == null)
        {
          System.Windows.Forms.MessageBox.Show(m_Res.GetString("MSG_NO_SERVER"), m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return null;
        }
        m_Server = server;
        m_Subscriptions = subscriptions;
        if (!bTwoScales) 
        { 
            label6.Visible = false;
            label8.Visible = false;
            radioButtonScale1.Visible = false;
            radioButtonScale2.Visible = false;
            listBoxGroup2Items.Visible = false;
            splitter2.Visible = false;
            listBoxGroup1Items.Dock = DockStyle.Fill;
        }
		else
		{
			radioButtonScale1.Visible = true;
			radioButtonScale2.Visible = true;
			listBoxGroup2Items.Visible = true;
			splitter2.Visible = true;
		}
        itemTV.Nodes.Clear();
        itemTV.Nodes.Add(m_Res.GetString("HISGROUPS"));
        TreeNode root = itemTV.Nodes[0];
        if (m_Subscriptions != null && m_Subscriptions.Length > 0)
        {
            Browse(root);
        }
        else
        {
            InitTreeWithHisItems(root);
        }
        listBoxGroup1Items.Items.Clear();
        listBoxGroup2Items.Items.Clear();
        maskedTextBoxStart.Text = dtStart.ToString();
        maskedTextBoxEnd.Text = dtEnd.ToString();
        ReductionGB.Visible = true;
        m_bTwoScales = bTwoScales;
        // A reduction period is preselected when none is chosen yet.
        if (ReductionCB.SelectedIndex < 0) ReductionCB.SelectedIndex = 0;
        // ValMode gets the current mode before the dialog opens, so the caller already sees the
        // default (Arith_Average) or the previous choice.
        ValMode = m_ValMode;
        if (this.ShowDialog() != DialogResult.OK)
        {
            ValMode = TordeVel.REDUCTIONMODE.NONE;
            return null;
        }
        m_selItems[0] = m_selItemsGroup1;
        m_selItems[1] = m_selItemsGroup2;
        GetStartAndEndTime(ref dtStart, ref dtEnd);
        if (bTwoScales == true)
        {
            HisGroupName = null;
        }
        else if (m_SelNode != null && m_SelNode.Tag.GetType() == typeof(string))
        {
            HisGroupName = (string)m_SelNode.Tag;
        }
        ValMode = m_ValMode;
        return m_selItems;
      }
      finally
      {
        itemTV.Nodes.Clear();
      }
    }

    /// <summary>
    /// Recomputes the range from the current controls and writes it back into both masked boxes.
    /// This keeps the disabled box in step with the enabled one and the interval. Any exception is
    /// shown in a message box.
    /// </summary>
    private void GetStartAndEndTime()
    {
      try
      {
        DateTime dtEnd = DateTime.Now;
        DateTime dtStart = DateTime.Now;
        GetStartAndEndTime(ref dtStart, ref dtEnd);
        maskedTextBoxStart.Text = dtStart.ToString();
        maskedTextBoxEnd.Text = dtEnd.ToString();
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message);
      }
    }

    /// <summary>
    /// Input mode 1 parses both boxes. Mode 2 takes the start and adds the interval, and mode 3
    /// takes the end and subtracts it. For example, an end of 10:00 with index 7 (4 hours) gives a
    /// start of 06:00. A failed DateTime.TryParse sets its out argument to DateTime.MinValue.
    /// </summary>
    private void GetStartAndEndTime(ref System.DateTime dtStart, ref System.DateTime dtEnd)
    {
      try
      {
        TimeSpan ComboBoxTimeSpan = GetComboBoxTimeSpan();
        if (inputModeRB1.Checked == true)
        {
          DateTime.TryParse(maskedTextBoxStart.Text, out dtStart);
          DateTime.TryParse(maskedTextBoxEnd.Text, out dtEnd);
        }
        else if (inputModeRB2.Checked == true)
        {
          DateTime.TryParse(maskedTextBoxStart.Text, out dtStart);
          dtEnd = dtStart.Add(ComboBoxTimeSpan);
        }
        else if (inputModeRB3.Checked == true)
        {
          DateTime.TryParse(maskedTextBoxEnd.Text, out dtEnd);
          dtStart = dtEnd.Subtract(ComboBoxTimeSpan);
        }
        else
        {
          // Used when no input mode radio button is checked.
          dtEnd = dtStart = DateTime.Now;
        }
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message);
      }
    }

    /// <summary>
    /// Maps the combo box index to an interval, in the same order as the combo box items. For
    /// example, index 12 is one day and index 14 is 31 days. Any other index, including -1 when
    /// nothing is selected, falls back to one hour.
    /// </summary>
    private TimeSpan GetComboBoxTimeSpan()
    {
      TimeSpan ComboBoxTimeSpan = new TimeSpan(0, 30, 0);

      switch (timeComboBox.SelectedIndex)
      {
        case 0: ComboBoxTimeSpan = new TimeSpan(0, 1, 0); break;
        case 1: ComboBoxTimeSpan = new TimeSpan(0, 5, 0); break;
        case 2: ComboBoxTimeSpan = new TimeSpan(0, 10, 0); break;
        case 3: ComboBoxTimeSpan = new TimeSpan(0, 15, 0); break;
        case 4: ComboBoxTimeSpan = new TimeSpan(0, 30, 0); break;
        case 5: ComboBoxTimeSpan = new TimeSpan(1, 0, 0); break;
        case 6: ComboBoxTimeSpan = new TimeSpan(2, 0, 0); break;
        case 7: ComboBoxTimeSpan = new TimeSpan(4, 0, 0); break;
        case 8: ComboBoxTimeSpan = new TimeSpan(6, 0, 0); break;
        case 9: ComboBoxTimeSpan = new TimeSpan(8, 0, 0); break;
        case 10: ComboBoxTimeSpan = new TimeSpan(12, 0, 0); break;
        case 11: ComboBoxTimeSpan = new TimeSpan(16, 0, 0); break;
        case 12: ComboBoxTimeSpan = new TimeSpan(1, 0, 0, 0); break;
        case 13: ComboBoxTimeSpan = new TimeSpan(7, 0, 0, 0); break;
        case 14: ComboBoxTimeSpan = new TimeSpan(31, 0, 0, 0); break;
        default: ComboBoxTimeSpan = new TimeSpan(1, 0, 0); break;
      }
      return ComboBoxTimeSpan;
    }

    /// <summary>
    /// Fills the node with one child per non-blank history group, and each group gets one leaf per
    /// item name. Exceptions are written to the log file rather than shown.
    /// </summary>
    private void InitTreeWithHisItems(TreeNode node)
    {
      BrowseFilters filters = null;
      try
      {
        if (m_Server == null) return;
        filters = new BrowseFilters();
        filters.ReturnAllProperties = false;
        filters.ReturnPropertyValues = true;
        filters.PropertyIDs = new PropertyID[] { Property.MSIPID, Property.HISGROUP, Property.LOWEU, Property.HIGHEU };
        Hashtable hisgroups = null;
        // Passing null starts the browse at the root of the server's address space. hisgroups
        // stays null if no item is found.
        Browse(null, ref hisgroups, filters);
        node.Nodes.Clear();
        if (hisgroups != null && hisgroups.Count > 0)
        {
          // i counts only groups that were added. Blank keys are skipped without incrementing it,
          // so node.Nodes[i] is the group node just appended to the cleared node.
          int i = 0;
          System.Collections.IEnumerator enu = hisgroups.Keys.GetEnumerator();
          while (enu.MoveNext())
          {
            string hisgroup = (string)enu.Current;
            if (hisgroup == null || hisgroup.Trim() == "")
            {
              continue;
            }
            AddBrowseElement(node, hisgroup, false);
            foreach (string elem in (ArrayList)hisgroups[hisgroup])
            {
              AddBrowseElement(node.Nodes[i], elem, true);
            }
            i++;
          }
          node.Expand();
        }
      }
      catch (Exception ex)
      {
          DebugInfo.AddMessageToLogFile(1, "(NI-SHI1) Exception: " + ex.Message);
      }
    }

    /// <summary>
    /// Recursive walk. Each item's value at index 1 is the position of HISGROUP in the requested
    /// property list, and it is used as the hashtable key. The item name is appended to that key's
    /// list. Branches are browsed in turn. The continuation position is ignored, so only the first
    /// batch of each browse call is used.
    /// </summary>
    private void Browse(BrowseElement browseElement, ref Hashtable hisgroups, BrowseFilters filters)
    {
      try
      {
        BrowseElement element = null;
        Opc.ItemIdentifier item = null;
        if (browseElement != null)
        {
          element = (BrowseElement)browseElement;
          item = new Opc.ItemIdentifier(element.ItemPath, element.ItemName);
        }
        BrowsePosition position = null;
        BrowseElement[] elements = m_Server.Browse(item, filters, out position);
        if (elements != null)
        {
          foreach (BrowseElement nextElement in elements)
          {
            if (nextElement.IsItem)
            {
              if (hisgroups == null) hisgroups = new Hashtable();
              if (nextElement.Properties.Length > 1 && nextElement.Properties[1].Value != null)
              {
                // An item with no group value, or with fewer than two properties, is left out.
                if (!hisgroups.Contains(nextElement.Properties[1].Value)) hisgroups[nextElement.Properties[1].Value] = new ArrayList();
                ((ArrayList)hisgroups[nextElement.Properties[1].Value]).Add(nextElement.ItemName);
              }
            }
            else
            {
              Browse(nextElement, ref hisgroups, filters);
            }
          }
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Builds the same group-to-items table from each subscription's items, using the properties at
    /// index 1. Index j is bounded by both the result length and the item count, so results and
    /// items are paired by position.
    /// </summary>
    private void Browse(TreeNode node)
    {
      try
      {
        Hashtable hisgroups = new Hashtable();
        for (int i = 0; i < m_Subscriptions.Length; i++)
        {
          ItemPropertyCollection[] properties = null;
          properties = m_Server.GetProperties(m_Subscriptions[i].Items, new PropertyID[] { Property.MSIPID, Property.HISGROUP, Property.LOWEU, Property.HIGHEU }, true);
          if (properties.Length > 0)
          {
            // Global.CheckProperties is called with the raw property results and the subscription
            // before they are read here.
            Global.CheckProperties(properties, m_Subscriptions[i]);
            for (int j = 0; j < properties.Length && j < m_Subscriptions[i].Items.Length; j++)
            {
              if (properties[j].ResultID.Succeeded() && properties[j].Count > 1 && properties[j][1].Value != null)
              {
                if (!hisgroups.Contains(properties[j][1].Value)) hisgroups[properties[j][1].Value] = new ArrayList();
                ((ArrayList)hisgroups[properties[j][1].Value]).Add(((Opc.ItemIdentifier)m_Subscriptions[i].Items[j]).ItemName);
              }
            }
          }
        }
        // The node is rebuilt from scratch, using the same numbering of group nodes as
        // InitTreeWithHisItems.
        node.Nodes.Clear();
        if (hisgroups.Count > 0)
        {
          int i = 0;
          System.Collections.IEnumerator enu = hisgroups.Keys.GetEnumerator();
          while (enu.MoveNext())
          {
            string hisgroup = (string)enu.Current;
            if (hisgroup == null || hisgroup.Trim() == "")
            {
              continue;
            }
            AddBrowseElement(node, hisgroup, false);
            foreach (string elem in (ArrayList)hisgroups[hisgroup])
            {
              AddBrowseElement(node.Nodes[i], elem, true);
            }
            i++;
          }
          node.Expand();
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Browses again under a node when it is expanded, as long as IsBrowseElementNode holds and the
    /// node's first child has empty text.
    /// </summary>
    private void itemTV_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      TreeNode node = e.Node;
      if (IsBrowseElementNode(node) && node.Nodes.Count >= 1 && node.Nodes[0].Text == "")
      {
        Browse(node);
      }
    }

    private void itemTV_AfterSelect(object sender, TreeViewEventArgs e)
    {
      TreeNode node = itemTV.SelectedNode;
      PickCheckPopUpMenu(node);
    }

    /// <summary>
    /// A double click picks the selected node the same way as the Select menu item.
    /// </summary>
    private void itemTV_DoubleClick(object sender, EventArgs e)
    {
      TreeNode node = itemTV.SelectedNode;
      PickNode(node);
    }

    /// <summary>
    /// Setting DialogResult closes the modal dialog, and the ShowDialog overloads then read the
    /// selections.
    /// </summary>
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.OK;
    }

    private void buttonCancel_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    private void listBoxGroup1Items_SelectedIndexChanged(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Removes the selected entry from both the list box and its parallel ArrayList, which share
    /// indexes. The count check keeps the two from getting out of step. Once list 1 is empty the
    /// group restriction is lifted. The x-axis label then shows the first remaining entry in
    /// diagram modes above 1, and is empty otherwise.
    /// </summary>
    private void listBoxGroup1Items_DoubleClick(object sender, System.EventArgs e)
    {
      if (listBoxGroup1Items.SelectedIndex >= 0 && m_selItemsGroup1.Count > listBoxGroup1Items.SelectedIndex)
      {
        m_selItemsGroup1.RemoveAt(listBoxGroup1Items.SelectedIndex);
        listBoxGroup1Items.Items.RemoveAt(listBoxGroup1Items.SelectedIndex);
      }
      if (listBoxGroup1Items.Items.Count <= 0) m_SelNode = null;
      if (listBoxGroup1Items.Items.Count > 0 && m_DiagramMode > 1)
      {
        xItem.Text = (string)listBoxGroup1Items.Items[0];
      }
      else
      {
          xItem.Text = "";
      }
    }

    /// <summary>
    /// Same removal for list 2, without the x-axis update.
    /// </summary>
    private void listBoxGroup2Items_DoubleClick(object sender, System.EventArgs e)
    {
      if (listBoxGroup2Items.SelectedIndex >= 0 && m_selItemsGroup2.Count > listBoxGroup2Items.SelectedIndex)
      {
        m_selItemsGroup2.RemoveAt(listBoxGroup2Items.SelectedIndex);
        listBoxGroup2Items.Items.RemoveAt(listBoxGroup2Items.SelectedIndex);
      }
      if (listBoxGroup2Items.Items.Count <= 0) m_SelNode = null;
    }
    #region Dialog functions
    /// <summary>
    /// True only for a leaf whose Tag is a string. Item leaves qualify, while the root (no Tag) and
    /// group nodes (which have children) do not.
    /// </summary>
    private bool IsBrowseElementNode(TreeNode node)
    {
      if (node == null || node.Tag == null || (node.Nodes != null && node.Nodes.Count > 0))
      {
        return false;
      }
      if (node.Tag.GetType() == typeof(string)) return true;
      else return false;
    }

    /// <summary>
    /// The displayed text doubles as the Tag, so an item's Tag is its item name and a group's Tag
    /// is its group name. bChild does not change the node.
    /// </summary>
    private void AddBrowseElement(TreeNode parent, string element, bool bChild)
    {
      TreeNode node = new TreeNode(element);
      node.Tag = element;
      parent.Nodes.Add(node);
    }
    #endregion

    private void timeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      GetStartAndEndTime();
    }

    /// <summary>
    /// Enables only the inputs the chosen mode reads. Mode 1 enables both times, mode 2 the start
    /// plus the interval, and mode 3 the end plus the interval.
    /// </summary>
    private void CheckInputMode()
    {
      if (inputModeRB1.Checked == true)
      {
        maskedTextBoxStart.Enabled = true;
        maskedTextBoxEnd.Enabled = true;
        timeComboBox.Enabled = false;
      }
      else if (inputModeRB2.Checked == true)
      {
        maskedTextBoxStart.Enabled = true;
        maskedTextBoxEnd.Enabled = false;
        timeComboBox.Enabled = true;
      }
      else if (inputModeRB3.Checked == true)
      {
        maskedTextBoxStart.Enabled = false;
        maskedTextBoxEnd.Enabled = true;
        timeComboBox.Enabled = true;
      }
    }

    /// <summary>
    /// Each mode handler first switches the enabled inputs and then recomputes the derived time.
    /// </summary>
    private void inputModeRB1_Click(object sender, EventArgs e)
    {
      CheckInputMode();
      GetStartAndEndTime();
    }

    private void inputModeRB2_CheckedChanged(object sender, EventArgs e)
    {
      CheckInputMode();
      GetStartAndEndTime();
    }

    private void inputModeRB3_CheckedChanged(object sender, EventArgs e)
    {
      CheckInputMode();
      GetStartAndEndTime();
    }

    /// <summary>
    /// Appends one entry per line to list 1 only. Reading stops at the end of the file or at the
    /// first blank line. Each entry is an ItemIdentifier whose name and path are both the trimmed
    /// line, whereas tree picks add plain strings. The Application folder under the base directory
    /// is created if it is missing.
    /// </summary>
    private void loadFromFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        OpenFileDialog dlg = new OpenFileDialog();
        dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + "\\Application";
        if (System.IO.Directory.Exists(dlg.InitialDirectory) == false)
        {
          System.IO.Directory.CreateDirectory(dlg.InitialDirectory);
        }
        dlg.RestoreDirectory = true;
        dlg.CheckFileExists = true;
        dlg.CheckPathExists = true;
        dlg.DefaultExt = ".his.txt";
        dlg.Filter = m_Res.GetString("ITEM_FILES") + " (*.his.txt)|*.his.txt";
        dlg.Title = m_Res.GetString("LOAD_ITEMFILE");
        dlg.Multiselect = false;
        dlg.ValidateNames = true;
        dlg.FileName = "";
        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != null && dlg.FileName.Trim().Length > 1)
        {
          using (System.IO.StreamReader fsr = new System.IO.StreamReader(dlg.FileName))
          {
            string str;
            while ((str = fsr.ReadLine()) != null && str.Trim() != "")
            {
                Opc.ItemIdentifier t = new Opc.ItemIdentifier(str.Trim());
                t.ItemName = str.Trim();
                t.ItemPath = str.Trim();
                m_selItemsGroup1.Add(t);
                listBoxGroup1Items.Items.Add(str.Trim());
            }
          }
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Writes the text of list 1, one trimmed non-blank entry per line, in the format the loader
    /// reads. List 2 is not written.
    /// </summary>
    private void SaveToFileMI_Click(object sender, EventArgs e)
    {
      try
      {
        SaveFileDialog dlg = new SaveFileDialog();
        dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + "\\Application";
        if (System.IO.Directory.Exists(dlg.InitialDirectory) == false)
        {
          System.IO.Directory.CreateDirectory(dlg.InitialDirectory);
        }
        dlg.RestoreDirectory = true;
        dlg.CheckFileExists = false;
        dlg.CheckPathExists = true;
        dlg.DefaultExt = ".his.txt";
        dlg.Filter = m_Res.GetString("ITEM_FILES") + " (*.his.txt)|*.his.txt";
        dlg.Title = m_Res.GetString("LOAD_ITEMFILE");
        dlg.ValidateNames = true;
        dlg.FileName = "";
        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != null && dlg.FileName.Trim().Length > 1)
        {
          using (System.IO.StreamWriter fsr = new System.IO.StreamWriter(dlg.FileName))
          {
            foreach (string itemID in listBoxGroup1Items.Items)
            {
              if (itemID.Trim() != "")
              {
                fsr.WriteLine(itemID.Trim());
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void PickMI_Click(object sender, EventArgs e)
    {
      TreeNode node = itemTV.SelectedNode;
      PickNode(node);
    }

    /// <summary>
    /// Picks each direct child of the selected node. On a group node this adds all of its items.
    /// Children that are not leaves are ignored by PickNode.
    /// </summary>
    private void PickChildrenMI_Click(object sender, EventArgs e)
    {
      TreeNode node = itemTV.SelectedNode;
      if (node != null)
      {
        foreach (TreeNode childNode in node.Nodes)
        {
          PickNode(childNode);
        }
      }
    }

    /// <summary>
    /// Adds the node's item name to whichever list's scale radio button is checked. An id already
    /// in a list is added again only when it equals the current x-axis item. With one scale, every
    /// pick must share the parent group of the previous picks, or a message is shown instead. With
    /// two scales any group is allowed.
    /// </summary>
    private void PickNode(TreeNode node)
        {
            if (node != null)
            {
                if (IsBrowseElementNode(node))
                {
                    string id = (string)node.Tag;
                    if (id != null)
                    {
                        if (!listBoxGroup1Items.Items.Contains(id) || id == xItem.Text)
                        {
                            if (radioButtonScale1.Checked == true)
                            {
                                if (m_SelNode == null || m_SelNode == node.Parent || m_bTwoScales == true)
                                {
                                    listBoxGroup1Items.Items.Add(id);
                                    m_selItemsGroup1.Add(id);
                                    // Recording the parent group here is what later restricts
                                    // picks and supplies HisGroupName.
                                    m_SelNode = node.Parent;
                                    if (listBoxGroup1Items.Items.Count > 0 && m_DiagramMode > 1)
                                    {
                                        xItem.Text = (string)listBoxGroup1Items.Items[0];
                                    }
                                    else
                                    {
                                        xItem.Text = "";
                                    }
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(m_Res.GetString("MSG_SAMEGROUP"), "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                        }
                        if (!listBoxGroup2Items.Items.Contains(id) || id == xItem.Text)
                        {
                            if (radioButtonScale2.Checked == true)
                            {
                                if (m_SelNode == null || m_SelNode == node.Parent || m_bTwoScales == true)
                                {
                                    listBoxGroup2Items.Items.Add(id);
                                    m_selItemsGroup2.Add(id);
                                    m_SelNode = node.Parent;
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(m_Res.GetString("MSG_SAMEGROUP"), "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                        }
                    }
                }
            }
        }

    /// <summary>
    /// Menu item 0 (Select) is enabled for an item leaf. Menu item 1 (Select Children) is enabled
    /// for a node whose first child is an item leaf. Tags are strings, so the BrowseElement casts
    /// yield null and both checks reduce to the leaf test.
    /// </summary>
    private void PickCheckPopUpMenu(TreeNode node)
    {
      PopUpMenu.Items[0].Enabled = false;
      PopUpMenu.Items[1].Enabled = false;
      if (node != null)
      {
        if (node.Nodes.Count >= 1 && node.Nodes[0].Text != "")
        {
          if (IsBrowseElementNode(node.Nodes[0]))
          {
            BrowseElement nextElement = node.Nodes[0].Tag as BrowseElement;
            if (nextElement == null || nextElement.IsItem)
            {
              PopUpMenu.Items[1].Enabled = true;
            }
          }
        }
        else if (node.Nodes.Count < 1 && IsBrowseElementNode(node))
        {
          BrowseElement nextElement = node.Tag as BrowseElement;
          if (nextElement == null || nextElement.IsItem)
          {
            PopUpMenu.Items[0].Enabled = true;
          }
        }
      }
    }

    /// <summary>
    /// Each reduction radio button stores its mode in m_ValMode, which the reduction overload
    /// returns on OK.
    /// </summary>
    private void Average1RB_Click(object sender, EventArgs e)
    {
      m_ValMode = REDUCTIONMODE.Arith_Average;
    }

    private void MinimumRB_Click(object sender, EventArgs e)
    {
      m_ValMode = REDUCTIONMODE.Minimum;
    }

    private void MaximumRB_Click(object sender, EventArgs e)
    {
      m_ValMode = REDUCTIONMODE.Maximum;
    }

    private void Sum1RB_Click(object sender, EventArgs e)
    {
      m_ValMode = REDUCTIONMODE.Arith_Sum;
    }

    private void Average2RB_Click(object sender, EventArgs e)
    {
      m_ValMode = REDUCTIONMODE.Time_Average;
    }

    private void Sum2RB_Click(object sender, EventArgs e)
    {
      m_ValMode = REDUCTIONMODE.Time_Sum;
    }

  }
}
