using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using TordeVel;

namespace TalneTo
{
	/// <summary>Fetches the server status on a worker thread (status bar timer).</summary>
	public delegate Opc.Da.ServerStatus GetStatusAsyncDelegate();

	/// <summary>
	/// Picks items of the server's address space (double click in the tree adds one to the list)
	/// together with the update interval and the deadband of the table.
	/// </summary>
	public class SelectItems : Form
	{
		/// <summary>
		/// Public so callers can hide the deadband fields; while tbDeadband is hidden, ShowDialog
		/// leaves the deadband argument as it was.
		/// </summary>
		public Label lblDeadBand = new Label { Name = "LBL_DEADBAND", Tag = "Res=LBL_DEADBAND", Text = "Totband", Location = new Point(250, 343), Size = new Size(90, 20) };
		public Label lblUnit = new Label { Name = "lblUnit", Text = "%", Location = new Point(410, 343), Size = new Size(20, 20) };
		public TextBox tbDeadband = new TextBox { Name = "tbDeadband", Location = new Point(340, 340), Size = new Size(65, 22) };
		/// <summary>
		/// The allowed interval is 50 to 3600000 ms. Setting Value outside Minimum..Maximum throws,
		/// so ShowDialog clamps first: 10 becomes 50.
		/// </summary>
		private NumericUpDown m_Interval = new NumericUpDown { Name = "nudInterval", Location = new Point(120, 340), Size = new Size(100, 22), Minimum = 50, Maximum = 3600000, Increment = 100 };
		private BrowseTreeCtrl m_Browse = new BrowseTreeCtrl { Location = new Point(12, 12), Size = new Size(280, 315) };
		private ListBox m_Picked = new ListBox { Name = "lbItems", Location = new Point(300, 12), Size = new Size(280, 290), HorizontalScrollbar = true };

		public SelectItems(string szCulture)
		{
			Name = "SelectItems";
			Text = "Items auswählen";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(592, 410);
			Controls.AddRange(new Control[] { m_Browse, m_Picked, m_Interval, lblDeadBand, lblUnit, tbDeadband,
				new Label { Name = "LBL_INTERVAL", Tag = "Res=LBL_INTERVAL", Text = "Intervall (ms)", Location = new Point(12, 343), Size = new Size(105, 20) } });
			Button remove = new Button { Name = "BTN_REMOVE", Tag = "Res=BTN_REMOVE", Text = "Entfernen", Location = new Point(490, 305), Size = new Size(90, 24) };
			// Removes only the selected entry; with nothing selected the button does nothing.
			remove.Click += delegate { if (m_Picked.SelectedIndex >= 0) m_Picked.Items.RemoveAt(m_Picked.SelectedIndex); };
			Button ok = new Button { Name = "BTN_OK", Tag = "Res=BTN_OK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(390, 375), Size = new Size(90, 26) };
			Button cancel = new Button { Name = "BTN_CANCEL", Tag = "Res=BTN_CANCEL", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(490, 375), Size = new Size(90, 26) };
			Controls.AddRange(new Control[] { remove, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			m_Browse.ItemPicked += new ItemPicked_EventHandler(AddItem);
			// Runs after every control is added, so the translation sees the complete form.
			new PELRAVELResources(szCulture).ChangeTextInForm(this);
		}

		/// <summary>Adds an item once to the picked list.</summary>
		public void AddItem(Opc.ItemIdentifier itemID)
		{
			// Matches on both name and path, so picking the same item twice keeps one entry.
			foreach (Opc.ItemIdentifier id in m_Picked.Items)
			{
				if (id.ItemName == itemID.ItemName && id.ItemPath == itemID.ItemPath) return;
			}
			m_Picked.Items.Add(itemID);
		}

		/// <summary>
		/// Returns the picked items as one list of Opc.ItemIdentifier, or null when the dialog is
		/// cancelled or nothing is picked; interval and deadband are set from the dialog on OK.
		/// </summary>
		public ArrayList[] ShowDialog(Opc.Da.Server server, ref int interval, ref float deadband, string szCulture)
		{
			m_Interval.Value = Math.Max(m_Interval.Minimum, Math.Min(m_Interval.Maximum, interval));
			tbDeadband.Text = deadband.ToString();
			m_Browse.ShowSingleServer(server, new Opc.Da.BrowseFilters());
			// On cancel or an empty list, null is returned and interval and deadband are not
			// written.
			if (ShowDialog() != DialogResult.OK || m_Picked.Items.Count == 0) return null;
			interval = (int)m_Interval.Value;
			float fDeadBand;
			// Parsed with the current culture; text that does not parse keeps the previous
			// deadband.
			if (tbDeadband.Visible && float.TryParse(tbDeadband.Text, out fDeadBand)) deadband = fDeadBand;
			// Always a single list; callers loop over the array.
			return new ArrayList[] { new ArrayList(m_Picked.Items) };
		}
	}

	/// <summary>Shows the status the server reports.</summary>
	public class ServerStatusDlg : Form
	{
		private ListView m_List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

		public ServerStatusDlg(string szCulture)
		{
			Name = "FRM_SERVERSTATUS";
			Tag = "Res=FRM_SERVERSTATUS";
			Text = "Server-Status";
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			ClientSize = new Size(420, 230);
			m_List.Columns.Add("", 130);
			m_List.Columns.Add("", 270);
			Controls.Add(m_List);
			new PELRAVELResources(szCulture).ChangeTextInForm(this);
		}

		public void ShowDialog(Opc.Da.Server server)
		{
			// Fetched synchronously on the calling thread; an exception from GetStatus escapes
			// before the dialog opens.
			Opc.Da.ServerStatus status = server.GetStatus();
			string[,] rows = {
				{ "Server", server.Name }, { "URL", server.Url != null ? server.Url.ToString() : "" },
				{ "Vendor", status.VendorInfo }, { "Product Version", status.ProductVersion },
				{ "Server State", status.ServerState.ToString() }, { "Status Info", status.StatusInfo },
				{ "Start Time", status.StartTime.ToString() }, { "Current Time", status.CurrentTime.ToString() },
				{ "Last Update Time", status.LastUpdateTime.ToString() } };
			for (int i = 0; i < rows.GetLength(0); i++)
				m_List.Items.Add(new ListViewItem(new string[] { rows[i, 0], rows[i, 1] ?? "" }));
			ShowDialog();
		}
	}

	/// <summary>Asks for the user, password and domain to connect with.</summary>
	public class NetworkCredentialsDlg : Form
	{
		private TextBox m_User = new TextBox { Name = "tbUser", Location = new Point(120, 12), Size = new Size(200, 22) };
		private TextBox m_Password = new TextBox { Name = "tbPassword", Location = new Point(120, 42), Size = new Size(200, 22), UseSystemPasswordChar = true };
		private TextBox m_Domain = new TextBox { Name = "tbDomain", Location = new Point(120, 72), Size = new Size(200, 22) };

		public NetworkCredentialsDlg()
		{
			Name = "NetworkCredentialsDlg";
			Text = "Network Credentials";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(332, 140);
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 104), Size = new Size(90, 26) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(230, 104), Size = new Size(90, 26) };
			Controls.AddRange(new Control[] { m_User, m_Password, m_Domain, ok, cancel,
				new Label { Text = "User", Location = new Point(12, 15), Size = new Size(100, 20) },
				new Label { Text = "Password", Location = new Point(12, 45), Size = new Size(100, 20) },
				new Label { Text = "Domain", Location = new Point(12, 75), Size = new Size(100, 20) } });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>Returns the credentials entered, or null when cancelled.</summary>
		public NetworkCredential ShowDialog(NetworkCredential credentials)
		{
			// The user and domain from an earlier attempt are filled in; the password must always
			// be typed again.
			if (credentials != null)
			{
				m_User.Text = credentials.UserName;
				m_Domain.Text = credentials.Domain;
			}
			// Returning null on cancel is what ends the credential retry loop in OnConnect.
			if (ShowDialog() != DialogResult.OK) return null;
			return new NetworkCredential(m_User.Text, m_Password.Text, m_Domain.Text);
		}
	}
}
