using System;
using System.Globalization;
using System.Windows.Forms;

namespace TordeVel
{
    /// <summary>
    /// Gives the common strings (TordeVel.Resources.PELRAVELCommonStrings) in one culture.
    /// A key without text gives the key itself.
    /// </summary>
    public class PELRAVELResources
    {
        private CultureInfo m_Culture;

        public PELRAVELResources(string szCulture)
        {
            // Keys are asked for in more than one spelling (a grid's column name, e.g. "Device", for "DEVICE").
            TordeVel.Resources.PELRAVELCommonStrings.ResourceManager.IgnoreCase = true;
            try
            {
                m_Culture = string.IsNullOrEmpty(szCulture) ? CultureInfo.CurrentUICulture : new CultureInfo(szCulture);
            }
            catch (ArgumentException)
            {
                m_Culture = CultureInfo.InvariantCulture;
            }
        }

        public string GetString(string key)
        {
            if (string.IsNullOrEmpty(key)) return key;
            string s = TordeVel.Resources.PELRAVELCommonStrings.ResourceManager.GetString(key, m_Culture);
            return s ?? key;
        }

        private bool TryGetText(object tag, string name, out string text)
        {
            string key = name;
            string szTag = tag as string;
            if (szTag != null && szTag.StartsWith("Res="))
                key = szTag.Substring(4);
            text = string.IsNullOrEmpty(key) ? null : TordeVel.Resources.PELRAVELCommonStrings.ResourceManager.GetString(key, m_Culture);
            return text != null;
        }

        /// <summary>
        /// Relabels the form, its controls, their menu and toolbar items and the form's main menu: each
        /// takes the text of the key in its Tag ("Res=KEY"; a main menu item's Tag is the key) or else
        /// of its Name, where the resources hold one; so do list entries written as "Res=KEY".
        /// </summary>
        public void ChangeTextInForm(Form form)
        {
            string text;
            if (TryGetText(form.Tag, form.Name, out text)) form.Text = text;
            ChangeTextInControls(form.Controls);
            if (form.ContextMenuStrip != null) ChangeTextInItems(form.ContextMenuStrip.Items);
            if (form.Menu != null) ChangeTextInMenuItems(form.Menu.MenuItems);
        }

        /// <summary>The items of a main menu carry their key in Tag ("FileMI").</summary>
        private void ChangeTextInMenuItems(Menu.MenuItemCollection items)
        {
            string text;
            foreach (MenuItem item in items)
            {
                if (TryGetText(item.Tag, item.Tag as string ?? item.Name, out text)) item.Text = text;
                ChangeTextInMenuItems(item.MenuItems);
            }
        }

        private void ChangeTextInControls(Control.ControlCollection controls)
        {
            string text;
            foreach (Control c in controls)
            {
                if (TryGetText(c.Tag, c.Name, out text)) c.Text = text;
                // List entries written as "Res=KEY" take the key's text; the code reads them by index.
                System.Collections.IList list = c is ComboBox ? (System.Collections.IList)((ComboBox)c).Items : c is ListBox ? ((ListBox)c).Items : null;
                for (int i = 0; list != null && i < list.Count; i++)
                    if (TryGetText(list[i], null, out text)) list[i] = text;
                ToolStrip ts = c as ToolStrip;
                if (ts != null) ChangeTextInItems(ts.Items);
                if (c.ContextMenuStrip != null) ChangeTextInItems(c.ContextMenuStrip.Items);
                ChangeTextInControls(c.Controls);
            }
        }

        private void ChangeTextInItems(ToolStripItemCollection items)
        {
            string text;
            foreach (ToolStripItem item in items)
            {
                if (TryGetText(item.Tag, item.Name, out text))
                {
                    if (item.DisplayStyle == ToolStripItemDisplayStyle.Image) item.ToolTipText = text;
                    else item.Text = text;
                }
                ToolStripDropDownItem dd = item as ToolStripDropDownItem;
                if (dd != null) ChangeTextInItems(dd.DropDownItems);
            }
        }
    }

    /// <summary>The older name of PELRAVELResources.</summary>
    public class MSIResources : PELRAVELResources
    {
        public MSIResources(string szCulture) : base(szCulture)
        {
        }
    }
}
