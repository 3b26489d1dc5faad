/*
 * A modal form connects to one OPC DA server on a timer tick and shows the server's address space
 * in a browse tree. ShowDialog stores the server and node and starts the timer. The tick builds an
 * opcda URL, gets a server object from TordeVel.Factory, connects it and hands it to the tree.
 * Selecting an element copies its item name into the text box and enables OK, and the OK click
 * copies the text box into m_OpcPrefix. The tick, Connect, Disconnect and the shutdown handler all
 * share m_server, and ShowDialog disconnects once the form closes.
 */
namespace GardeRen
{
    using TordeVel;
    using Opc;
    using Opc.Da;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Windows.Forms;

    /// <summary>
    /// Browses one OPC DA server and takes the selected item name as prefix. After OK the choice is
    /// in m_OpcPrefix.
    /// </summary>
    public class GetOPCPrefixFrm : Form
    {
        private IContainer components;
        private string m_CultureString;
        public string m_OpcPrefix;
        private BrowseTreeCtrl BrowseCTRL;
        private Button btnCancel;
        private Button btnExecute;
        private Label label1;
        /// <summary>
        /// Holds the result of the last connect attempt made by a tick; Disconnect does not reset
        /// it.
        /// </summary>
        public bool m_Connected;
        /// <summary>
        /// Shared by the tick, Connect, Disconnect and the shutdown handler; it is null whenever no
        /// connection is held, and that is what makes the next tick try again.
        /// </summary>
        private Opc.Da.Server m_server;
        private string m_szNode;
        private string m_szServer;
        private MSIResources m_Res;
        private Panel panel1;
        private Panel panel2;
        private System.Windows.Forms.Timer timer1;
        private TextBox textBoxPrefix;
        private URL m_URL;
        private WebProxy m_proxy;

        public GetOPCPrefixFrm(MSIResources res, string szCulture)
        {
            this.m_CultureString = "de";
            this.m_OpcPrefix = "";
            this.InitializeComponent();
            this.m_Res = res;
            this.m_CultureString = szCulture;
        }

        /// <summary>
        /// Returns Abort without showing the form when szServer is null or blank; otherwise returns
        /// the button result after the connection has been released.
        /// </summary>
        public DialogResult ShowDialog(string szServer, string szNode)
        {
            this.m_szServer = szServer;
            this.m_szNode = szNode;
            // Without a server name there is nothing to browse, so the dialog is not shown and
            // Abort is returned.
            if ((this.m_szServer == null) || (this.m_szServer.Trim().Length < 1))
            {
                return DialogResult.Abort;
            }
            // Connecting is left to the first tick, 1000 ms later, so the form is on screen before
            // the connect call runs on the UI thread.
            this.timer1.Enabled = true;
            // Blocks until a button closes the form; timer ticks still fire meanwhile because the
            // modal loop dispatches timer messages.
            DialogResult result = base.ShowDialog();
            // The connection is released when the dialog closes; showing it again connects anew.
            this.timer1.Enabled = false;
            this.Disconnect();
            if (result == DialogResult.OK)
            {
                szServer = this.m_szServer;
                szNode = this.m_szNode;
            }
            return result;
        }

        private void BrowseCTRL_ElementSelected(Opc.Da.BrowseElement element)
        {
            // OK is enabled only while the selected element has an item name.
            if ((element != null) && !string.IsNullOrEmpty(element.ItemName))
            {
                // Surrounding blanks are trimmed, so the text box, and on OK the prefix unless the
                // user edits it, holds the bare item name.
                this.textBoxPrefix.Text = element.ItemName.Trim();
                this.btnExecute.Enabled = true;
            }
            else
            {
                this.textBoxPrefix.Text = "";
                this.btnExecute.Enabled = false;
            }
        }

        private void BrowseCTRL_ItemPicked(ItemIdentifier itemID)
        {
        }

        private void btnExecute_Click(object sender, EventArgs e)
        {
            // ShowDialog returns only after this handler, so m_OpcPrefix is set when OK comes
            // back.
            this.m_OpcPrefix = this.textBoxPrefix.Text;
        }

        /// <summary>
        /// Connects the server object that the tick has just taken from the factory, then hands it
        /// to the browse tree; returns false after reporting any exception.
        /// </summary>
        private bool Connect()
        {
            try
            {
                NetworkCredential credentials = null;
                this.m_server.Connect(new ConnectData(credentials, this.m_proxy));
                this.m_server.SetResultFilters(0x3f);
                // Each connect works on a fresh server object, so the shutdown handler is attached
                // once to each object.
                this.m_server.ServerShutdown += new ServerShutdownEventHandler(this.Server_ServerShutdown);
                Opc.Da.BrowseFilters browseFilters = new Opc.Da.BrowseFilters();
                browseFilters.ReturnAllProperties = false;
                browseFilters.ReturnPropertyValues = false;
                this.BrowseCTRL.ShowSingleServer(this.m_server, browseFilters);
            }
            catch (Exception exception)
            {
                MESSAGE.Exception(exception.Message);
                // With m_server cleared, the tick that called this turns the timer off, so a
                // failed connect is not retried.
                this.m_server = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing when m_server is null, so the shutdown handler and the closing dialog can
        /// both call it in either order.
        /// </summary>
        private void Disconnect()
        {
            if (this.m_server != null)
            {
                // Disconnect errors are ignored so the server is still disposed and the reference
                // cleared.
                try
                {
                    this.m_server.Disconnect();
                }
                catch
                {
                }
                this.m_server.Dispose();
                this.m_server = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer was created inside components, so it is disposed here together with the
            // form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new Panel();
            this.btnCancel = new Button();
            this.btnExecute = new Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel2 = new Panel();
            this.label1 = new Label();
            this.textBoxPrefix = new TextBox();
            this.BrowseCTRL = new BrowseTreeCtrl();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            base.SuspendLayout();
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnExecute);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 0x206);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x22a, 0x53);
            this.panel1.TabIndex = 0;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(0x13b, 0x12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x6a, 0x2e);
            this.btnCancel.TabIndex = 0x1f;
            this.btnCancel.Tag = "Res=BTN_CANCEL";
            this.btnCancel.Text = "Abbrechen";
            this.btnExecute.DialogResult = DialogResult.OK;
            this.btnExecute.Location = new Point(0x85, 0x12);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new Size(0x69, 0x2e);
            this.btnExecute.TabIndex = 30;
            this.btnExecute.Tag = "Res=BTN_EXECUTE";
            this.btnExecute.Text = "Ausführen";
            this.btnExecute.Click += new EventHandler(this.btnExecute_Click);
            this.timer1.Interval = 0x3e8;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.panel2.Controls.Add(this.textBoxPrefix);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 0x1d6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x22a, 0x30);
            this.panel2.TabIndex = 7;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x74, 0x17);
            this.label1.TabIndex = 0;
            this.label1.Text = "OPC-Prefix:";
            this.textBoxPrefix.Location = new Point(0x85, 12);
            this.textBoxPrefix.Name = "textBoxPrefix";
            this.textBoxPrefix.Size = new Size(0x199, 0x16);
            this.textBoxPrefix.TabIndex = 1;
            this.BrowseCTRL.Dock = DockStyle.Fill;
            this.BrowseCTRL.Location = new Point(0, 0);
            this.BrowseCTRL.Name = "BrowseCTRL";
            this.BrowseCTRL.Size = new Size(0x22a, 0x1d6);
            this.BrowseCTRL.TabIndex = 8;
            this.BrowseCTRL.ItemPicked += new ItemPicked_EventHandler(this.BrowseCTRL_ItemPicked);
            this.BrowseCTRL.ElementSelected += new ElementSelected_EventHandler(this.BrowseCTRL_ElementSelected);
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x22a, 0x259);
            base.Controls.Add(this.BrowseCTRL);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.panel1);
            base.Name = "GetOPCPrefixFrm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "OPC-Item prefix wählen";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            base.ResumeLayout(false);
        }

        private void Server_ServerShutdown(string reason)
        {
            // The server name is read before Disconnect clears m_server. Afterwards the timer,
            // still running from the last connected tick, finds m_server null and reconnects on
            // its next tick.
            MessageBox.Show(this.m_server.Name + this.m_Res.GetString("SERVER_SHUTDOWN") + "\n" + reason, this.m_Res.GetString("INFO"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            this.Disconnect();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Off during the connect attempt so no further tick can start a second one.
            this.timer1.Enabled = false;
            // While connected, each tick only re-arms the timer. If the connection is lost between
            // ticks, the next tick reconnects.
            if ((this.m_server == null) || !this.m_server.IsConnected)
            {
                if ((this.m_szNode == null) || (this.m_szNode.Trim().Length < 1))
                {
                    this.m_URL = new URL("opcda://localhost/" + this.m_szServer);
                }
                else
                {
                    this.m_URL = new URL("opcda://" + this.m_szNode + "/" + this.m_szServer);
                }
                this.m_server = (Opc.Da.Server) TordeVel.Factory.GetServerForURL(this.m_URL);
                this.m_Connected = this.Connect();
            }
            if ((this.m_server != null) && this.m_server.IsConnected)
            {
                this.timer1.Enabled = true;
            }
            else
            {
                this.timer1.Enabled = false;
            }
        }
    }
}
