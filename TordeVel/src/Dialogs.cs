using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TordeVel
{
    /// <summary>Small dialogs the programs share. Texts come from the common strings by the controls' Tag.</summary>
    internal static class DlgUtil
    {
        internal static Label AddLabel(Form f, string name, string text, int y)
        {
            // The Tag names the common string for this control. The text given is the default
            // until that replaces it.
            Label l = new Label { Name = name, Text = text, Tag = "Res=" + name, Location = new Point(12, y), Size = new Size(150, 20) };
            f.Controls.Add(l);
            return l;
        }

        internal static Button AddButton(Form f, string name, string text, DialogResult result, int x, int y)
        {
            Button b = new Button { Name = name, Text = text, Tag = "Res=" + name, DialogResult = result, Location = new Point(x, y), Size = new Size(90, 26) };
            f.Controls.Add(b);
            // OK becomes the Enter button and Cancel the Escape button of the form.
            if (result == DialogResult.OK) f.AcceptButton = b;
            if (result == DialogResult.Cancel) f.CancelButton = b;
            return b;
        }

        internal static void Init(Form f, string name, string text, int height)
        {
            f.Name = name;
            f.Text = text;
            f.Tag = "Res=" + name;
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.StartPosition = FormStartPosition.CenterParent;
            f.MaximizeBox = f.MinimizeBox = false;
            f.ClientSize = new Size(380, height);
        }
    }

    /// <summary>Asks for the language of a new configuration.</summary>
    public class LanguageSelection : Form
    {
        public string szCulture = "de";
        private ComboBox m_Languages = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 12), Size = new Size(190, 24) };
        private static readonly string[] s_Cultures = { "de", "en" };

        public LanguageSelection()
        {
            DlgUtil.Init(this, "SelectLanguageMI", "Sprache", 90);
            DlgUtil.AddLabel(this, "LBL_LANGUAGE", "Sprache / Language", 15);
            foreach (string c in s_Cultures)
                m_Languages.Items.Add(new System.Globalization.CultureInfo(c).NativeName);
            // Something is always selected, so the index used on OK is valid.
            m_Languages.SelectedIndex = 0;
            Controls.Add(m_Languages);
            // Items were added in the order of s_Cultures, so the index maps back to its culture
            // code. Cancel keeps the default "de".
            DlgUtil.AddButton(this, "BTN_OK", "OK", DialogResult.OK, 170, 52).Click += delegate { szCulture = s_Cultures[m_Languages.SelectedIndex]; };
            DlgUtil.AddButton(this, "BTN_CANCEL", "Abbrechen", DialogResult.Cancel, 270, 52);
        }
    }

    /// <summary>Shows a program's name, version and copyright.</summary>
    public class AboutDlg : Form
    {
        public AboutDlg(string szProductName, string szVersion, object[] copyrightAttributes, string szCulture)
        {
            DlgUtil.Init(this, "DLG_ABOUT", "Info", 130);
            string szCopyright = "";
            if (copyrightAttributes != null && copyrightAttributes.Length > 0)
                szCopyright = ((AssemblyCopyrightAttribute)copyrightAttributes[0]).Copyright;
            Controls.Add(new Label { Name = "lblProduct", Text = szProductName, Location = new Point(12, 12), Size = new Size(356, 20), Font = new Font(Font, FontStyle.Bold) });
            Controls.Add(new Label { Name = "lblVersion", Text = szVersion, Location = new Point(12, 38), Size = new Size(356, 20) });
            Controls.Add(new Label { Name = "lblCopyright", Text = szCopyright, Location = new Point(12, 64), Size = new Size(356, 20) });
            DlgUtil.AddButton(this, "BTN_OK", "OK", DialogResult.OK, 278, 94);
            new PELRAVELResources(szCulture).ChangeTextInForm(this);
        }
    }

    /// <summary>Shows the licence stored for a software type and the result of its check.</summary>
    public class LicenseInfo : Form
    {
        public LicenseInfo(string szCulture, string szSoftwareType)
        {
            PELRAVELResources res = new PELRAVELResources(szCulture);
            DlgUtil.Init(this, "FRM_LICENSE", "Lizenz", 100);
            string szDate = null, szCustomer = null, szLicNo = null, szActCode = null;
            ushort usMaxItems = 0;
            byte bOptions = 0;
            new HardwareInfo().GetInfoFromRegistry(MSIFILES.REGKEY(szSoftwareType), ref szDate, ref szCustomer, ref szLicNo, ref szActCode);
            short state = NICEUTILS.CheckLicense(szSoftwareType, res, ref usMaxItems, ref bOptions, szCulture);
            DlgUtil.AddLabel(this, "LBL_LICNO", "Lizenznummer", 12);
            Controls.Add(new Label { Name = "lblLicNo", Text = szLicNo ?? "", Location = new Point(170, 12), Size = new Size(200, 20) });
            DlgUtil.AddLabel(this, "LBL_LICSTATUS", "Status", 38);
            // Only state 5 counts as activated. Any other state shows as wrong, with its number in
            // brackets.
            Controls.Add(new Label { Name = "lblStatus", Text = res.GetString(state == 5 ? "LIC_ISACTIVATED" : "LIC_WRONG") + " (" + state + ")", Location = new Point(170, 38), Size = new Size(200, 20) });
            DlgUtil.AddButton(this, "BTN_OK", "OK", DialogResult.OK, 278, 66);
            res.ChangeTextInForm(this);
        }
    }

    /// <summary>Asks for a user and password and checks that the user holds a right.</summary>
    public class UserAndPasswordForm : Form
    {
        public string m_Username;
        private TextBox m_User = new TextBox { Name = "tbUser", Location = new Point(170, 12), Size = new Size(190, 22) };
        private TextBox m_Password = new TextBox { Name = "tbPassword", Location = new Point(170, 42), Size = new Size(190, 22), UseSystemPasswordChar = true };
        private PELRAVELResources m_res;

        public UserAndPasswordForm(string szCulture)
        {
            m_res = new PELRAVELResources(szCulture);
            DlgUtil.Init(this, "FRM_USERANDPASSWORD", "Benutzer", 110);
            DlgUtil.AddLabel(this, "LBL_USERNAME", "Benutzer", 15);
            DlgUtil.AddLabel(this, "LBL_PASSWORD", "Passwort", 45);
            Controls.Add(m_User);
            Controls.Add(m_Password);
            DlgUtil.AddButton(this, "BTN_OK", "OK", DialogResult.OK, 170, 76);
            DlgUtil.AddButton(this, "BTN_CANCEL", "Abbrechen", DialogResult.Cancel, 270, 76);
            m_res.ChangeTextInForm(this);
        }

        /// <summary>
        /// True when no right is needed, or the user entered holds it: a configured user
        /// (MSIUSER1..3) by its name and password, else a Windows account by its group.
        /// </summary>
        public bool ShowDialog(UserRights right, CONFIG cnfData)
        {
            // No right needed, so the dialog is not shown at all.
            if (right == UserRights.None)
                return true;
            // Cancel returns false without the warning.
            if (ShowDialog() != DialogResult.OK)
                return false;
            m_Username = m_User.Text;
            bool bOk;
            switch (right)
            {
                case UserRights.MSIUSER1: bOk = CheckUser(cnfData.User1, cnfData.PW_User1); break;
                case UserRights.MSIUSER2: bOk = CheckUser(cnfData.User2, cnfData.PW_User2); break;
                case UserRights.MSIUSER3: bOk = CheckUser(cnfData.User3, cnfData.PW_User3); break;
                default:
                    UserRights held = UserAccountClass.ValidateUser(m_User.Text, m_Password.Text);
                    // Rights rank Administrator over PowerUser over User: Administrator meets
                    // every right, PowerUser every right but Administrator, User only User.
                    bOk = held == UserRights.Administrator
                        || (held == UserRights.PowerUser && right != UserRights.Administrator)
                        || (held == UserRights.User && right == UserRights.User);
                    break;
            }
            if (!bOk)
                MessageBox.Show(m_res.GetString("PW_USER_WRONG"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return bOk;
        }

        private bool CheckUser(string szUser, string szPasswordHash)
        {
            // An empty configured name never matches. The name compares without case, and the
            // password is checked against the stored MD5 hash.
            return !string.IsNullOrEmpty(szUser) && string.Compare(szUser, m_User.Text, true) == 0
                && PELRAVELSecurity.VerifyMd5Hash(m_Password.Text, szPasswordHash);
        }
    }

    /// <summary>Tree of an OPC DA server's address space, browsed as the user opens it.</summary>
    public class BrowseTreeCtrl : UserControl
    {
        public event ElementSelected_EventHandler ElementSelected;
        public event ItemPicked_EventHandler ItemPicked;

        private TreeView m_Tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private Opc.Da.Server m_Server;
        private Opc.Da.BrowseFilters m_Filters;

        public BrowseTreeCtrl()
        {
            Controls.Add(m_Tree);
            m_Tree.BeforeExpand += (s, e) => Expand(e.Node);
            // The root node has no Tag, so selecting it raises ElementSelected with null.
            m_Tree.AfterSelect += (s, e) => { if (ElementSelected != null) ElementSelected(e.Node.Tag as Opc.Da.BrowseElement); };
            m_Tree.NodeMouseDoubleClick += (s, e) =>
            {
                Opc.Da.BrowseElement element = e.Node.Tag as Opc.Da.BrowseElement;
                if (element != null && element.IsItem && ItemPicked != null)
                    ItemPicked(new Opc.ItemIdentifier(element.ItemPath, element.ItemName));
            };
        }

        public void ShowSingleServer(Opc.Da.Server server, Opc.Da.BrowseFilters filters)
        {
            // Drops the tree of any previous server before the new one is shown.
            Clear();
            m_Server = server;
            m_Filters = filters;
            // Root text is the server's name, else its URL, else empty.
            TreeNode root = new TreeNode(server.Name ?? (server.Url != null ? server.Url.ToString() : ""));
            // The empty placeholder gives the root an expand sign, and expanding it starts the
            // first browse.
            root.Nodes.Add(new TreeNode());
            m_Tree.Nodes.Add(root);
            root.Expand();
        }

        public void Clear()
        {
            m_Tree.Nodes.Clear();
            m_Server = null;
        }

        private void Expand(TreeNode node)
        {
            // Browses only while the node's sole child is the empty placeholder (no Tag, no text),
            // so a node is fetched once. After Clear no server is set and nothing is browsed.
            if (m_Server == null || node.Nodes.Count != 1 || node.Nodes[0].Tag != null || node.Nodes[0].Text != "")
                return;
            // The placeholder is removed before browsing, so a failed browse leaves the node
            // without children and it is not tried again.
            node.Nodes.Clear();
            try
            {
                Opc.Da.BrowseElement parent = node.Tag as Opc.Da.BrowseElement;
                // The root node has no Tag, so its browse starts with a null identifier.
                Opc.ItemIdentifier id = parent == null ? null : new Opc.ItemIdentifier(parent.ItemPath, parent.ItemName);
                Opc.Da.BrowsePosition position;
                Opc.Da.BrowseElement[] elements = m_Server.Browse(id, m_Filters, out position);
                // The continuation position is not used here and is released.
                if (position != null) position.Dispose();
                foreach (Opc.Da.BrowseElement element in elements ?? new Opc.Da.BrowseElement[0])
                {
                    TreeNode child = new TreeNode(element.Name) { Tag = element };
                    // Same placeholder for elements with children, so their browse waits until
                    // they are opened.
                    if (element.HasChildren) child.Nodes.Add(new TreeNode());
                    node.Nodes.Add(child);
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }
    }
}
