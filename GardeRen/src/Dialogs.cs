using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
	/// <summary>Base of the small dialogs of the designer: labelled fields above OK and Cancel.</summary>
	public class SimpleDialog : Form
	{
		protected PELRAVELResources res;
		/// <summary>
		/// Top of the next field row. Each AddField moves it down by the control's height plus 8,
		/// so a 20-high field at 10 moves it to 38.
		/// </summary>
		private int m_nTop = 10;

		public SimpleDialog(string szCultureString, string szTitleKey)
		{
			res = new PELRAVELResources(szCultureString);
			Text = res.GetString(szTitleKey);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(380, 60);
		}

		/// <summary>Adds a label and a control in one line.</summary>
		protected T AddField<T>(string szLabelKey, T ctrl) where T : Control
		{
			Label lbl = new Label();
			lbl.Text = res.GetString(szLabelKey);
			// The label sits 3 pixels below the control's top and is 150 wide, which leaves the
			// column from 165 on for the control.
			lbl.SetBounds(10, m_nTop + 3, 150, 20);
			// Lists and grids get 200 pixels of height and everything else gets 20. A
			// CheckedListBox derives from ListBox, so it counts as a list here.
			ctrl.SetBounds(165, m_nTop, 200, ctrl is ListBox || ctrl is DataGridView ? 200 : 20);
			Controls.Add(lbl);
			Controls.Add(ctrl);
			// The height at this moment sets the spacing, so resizing the control afterwards does
			// not move the rows below it.
			m_nTop += ctrl.Height + 8;
			return ctrl;
		}

		/// <summary>Adds OK and Cancel below the fields.</summary>
		protected void AddButtons()
		{
			Button ok = new Button();
			ok.Text = res.GetString("OK");
			// With DialogResult set, a click closes the modal dialog with that result, and no
			// handler is needed.
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(200, m_nTop + 5, 80, 25);
			Button cancel = new Button();
			cancel.Text = res.GetString("CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(285, m_nTop + 5, 80, 25);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			// The form ends 10 pixels under the 25-high buttons. With two 20-high fields m_nTop is
			// 66, the buttons span 71 to 96, and the client height is 106.
			ClientSize = new Size(380, m_nTop + 40);
		}
	}

	/// <summary>Chooses an OPC DA server by host and ProgID.</summary>
	public class SelectServerDlg : SimpleDialog
	{
		private TextBox hostTB = new TextBox();
		private TextBox progIdTB = new TextBox();

		public SelectServerDlg(string szCultureString) : base(szCultureString, "SELECTSERVER")
		{
			AddField("MACHINENAME", hostTB).Text = "localhost";
			AddField("OPCSERVER", progIdTB).Text = STRING.EUROTHERMOPCSERVER;
			AddButtons();
		}

		/// <summary>The chosen server, not connected yet; null on Cancel.</summary>
		public Opc.Server ShowDialog(Opc.Specification specification)
		{
			// A ProgID that is blank after trimming is treated like Cancel.
			if (ShowDialog() != DialogResult.OK || progIdTB.Text.Trim() == "")
				return null;
			// Host and ProgID are trimmed and joined after the scheme, so "localhost" and a ProgID
			// P give the scheme followed by "://localhost/P".
			return Factory.GetServerForURL(new Opc.URL(Opc.UrlScheme.OPCDA + "://" + hostTB.Text.Trim() + "/" + progIdTB.Text.Trim()));
		}
	}

	/// <summary>Gives a device a free address and moves its items with it.</summary>
	public class ChangeDeviceAddrFrm : SimpleDialog
	{
		public ComboBox adrComboB = new ComboBox();
		public int m_nAddr;
		private byte m_IfcNr;
		private short m_OldAddr;

		public ChangeDeviceAddrFrm(string szCultureString, CONFIG cnfData, byte bIfcNr, short nOldAddr) : base(szCultureString, "CHANGEDEVADDR")
		{
			m_IfcNr = bIfcNr;
			m_OldAddr = nOldAddr;
			adrComboB.DropDownStyle = ComboBoxStyle.DropDownList;
			AddField("ADDRESS", adrComboB);
			AddButtons();
		}

		public DialogResult ShowDialog(DataTable dtItem, DataTable dtDev)
		{
			DialogResult result = ShowDialog();
			// Without a selection, the tables stay untouched and Cancel is returned even after OK.
			if (result != DialogResult.OK || adrComboB.SelectedItem == null)
				return DialogResult.Cancel;
			// The list entries must convert to an integer.
			m_nAddr = Convert.ToInt32(adrComboB.SelectedItem);
			// Both tables are matched on the same two columns, so the items and the device move
			// together away from the old address on this interface.
			string szExpr = "Interfacenummer = " + m_IfcNr.ToString() + " AND Adresse = " + m_OldAddr.ToString();
			foreach (DataRow dr in dtItem.Select(szExpr))
				dr["Adresse"] = m_nAddr;
			foreach (DataRow dr in dtDev.Select(szExpr))
				dr["Adresse"] = m_nAddr;
			return result;
		}
	}

	/// <summary>Asks before the programmers of a KS108 are deleted, and deletes them.</summary>
	public class DeleteProgrammerDialog : SimpleDialog
	{
		public int m_NoRowsDeleted;
		private DataRow[] m_Rows;
		private CheckedListBox progLB = new CheckedListBox();

		public DeleteProgrammerDialog(string szCultureString, DataRow[] rows) : base(szCultureString, "DELETEPROGRAMMER")
		{
			m_Rows = rows;
			foreach (DataRow dr in rows)
				progLB.Items.Add(Convert.ToString(dr["Name"]), true);
			AddField("PROGRAMMER", progLB).Height = 150;
			AddButtons();
			// The rows are deleted once the dialog has closed, and only on OK. m_NoRowsDeleted
			// counts the checked rows.
			FormClosed += delegate
			{
				if (DialogResult != DialogResult.OK)
					return;
				// Entry i belongs to m_Rows[i] because the list was filled in row order and is not
				// sorted.
				for (int i = 0; i < m_Rows.Length; i++)
				{
					if (progLB.GetItemChecked(i))
					{
						m_Rows[i].Delete();
						m_NoRowsDeleted++;
					}
				}
			};
		}
	}

	/// <summary>The bit texts of the digital tracks of a programmer (table ProgBitText).</summary>
	public class ProgBitTexteFrm : SimpleDialog
	{
		private short m_nDigital;
		private DataGridView grid = new DataGridView();

		public ProgBitTexteFrm(string szCultureString, CONFIG cnfData, short nDigital) : base(szCultureString, "BITTEXTS")
		{
			m_nDigital = nDigital;
			grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = false;
			AddField("BITTEXTS", grid).Width = 560;
			AddButtons();
			Width = 760;
		}

		public DialogResult ShowDialog(DataTable dt, short nPid)
		{
			// Each digital track has its row, made when missing.
			for (int i = 1; i <= m_nDigital; i++)
			{
				// Rows are matched by programmer and track number, and the tracks run from 1 to
				// m_nDigital.
				if (dt.Select("Programmgeber_nr = " + nPid.ToString() + " AND Spur_Nr = " + i.ToString()).Length == 0)
				{
					DataRow dr = dt.NewRow();
					dr["Programmgeber_nr"] = nPid;
					dr["Spur_Nr"] = i;
					dt.Rows.Add(dr);
				}
			}
			// Rows with a track number above m_nDigital stay in the table but are not shown.
			DataView dv = new DataView(dt, "Programmgeber_nr = " + nPid.ToString() + " AND Spur_Nr <= " + m_nDigital.ToString(), "Spur_Nr", DataViewRowState.CurrentRows);
			grid.DataSource = dv;
			DialogResult result = ShowDialog();
			// A cell still being edited is committed first, so its value is kept on OK and
			// reverted on Cancel.
			grid.EndEdit();
			if (result != DialogResult.OK)
				dt.RejectChanges();
			return result;
		}
	}

	/// <summary>Chooses the protocol of an interface.</summary>
	public class SelectIfcType : SimpleDialog
	{
		public ComboBox IfcProtsCB = new ComboBox();

		public SelectIfcType(string szCultureString) : base(szCultureString, "SELECTIFCTYPE")
		{
			IfcProtsCB.DropDownStyle = ComboBoxStyle.DropDownList;
			AddField("PROTOCOL", IfcProtsCB);
			AddButtons();
		}
	}

	/// <summary>Name and tracks of a KS108 programmer.</summary>
	public class KS108ProgrammerFrm : SimpleDialog
	{
		private TextBox nameTB = new TextBox();
		private NumericUpDown analogNUD = new NumericUpDown();
		private NumericUpDown digitalNUD = new NumericUpDown();

		public KS108ProgrammerFrm(string szCultureString, CONFIG cnfData) : base(szCultureString, "KS108PROGRAMMER")
		{
			AddField("NAME", nameTB);
			analogNUD.Minimum = 1;
			analogNUD.Maximum = 4;
			digitalNUD.Maximum = 16;
			AddField("ATRACKS", analogNUD);
			AddField("DTRACKS", digitalNUD);
			AddButtons();
		}

		public DialogResult ShowDialog(ref SYMBOLPARAMETERMODBUSKS108 symPara)
		{
			nameTB.Text = symPara.Programmer.Name;
			// Setting Value outside Minimum and Maximum throws, so the stored counts are clamped
			// first; 20 digital tracks show as 16.
			analogNUD.Value = Math.Max(1, Math.Min(4, (int)symPara.Programmer.AnalogTracks));
			digitalNUD.Value = Math.Max(0, Math.Min(16, (int)symPara.Programmer.DigitalTracks));
			DialogResult result = ShowDialog();
			// symPara changes only on OK.
			if (result == DialogResult.OK)
			{
				symPara.Programmer.Name = nameTB.Text.Trim();
				symPara.Programmer.AnalogTracks = (short)analogNUD.Value;
				symPara.Programmer.DigitalTracks = (short)digitalNUD.Value;
			}
			return result;
		}
	}

	/// <summary>A new programmer of a Eurotherm device (table Programmgeber350x).</summary>
	public class AddNewEurothermProgrammerFrm : SimpleDialog
	{
		public Label label27 = new Label();
		public TextBox textBox9 = new TextBox();
		public Button btnOPCPrefix = new Button();
		private TextBox nameTB = new TextBox();
		private TextBox dirTB = new TextBox();
		private TextBox fileTB = new TextBox();
		private NumericUpDown progsNUD = new NumericUpDown();
		private NumericUpDown segmNUD = new NumericUpDown();
		private NumericUpDown addNUD = new NumericUpDown();
		private NumericUpDown decsNUD = new NumericUpDown();
		private string m_szDevName;
		private byte m_IfcNr;
		private string m_szServer, m_szNode, m_szCulture;

		public AddNewEurothermProgrammerFrm(string szCultureString, CONFIG cnfData, string szDevName, byte bIfcType, byte bIfcNr, short devType)
			: base(szCultureString, "ADDPROGRAMMER")
		{
			m_szDevName = szDevName;
			m_IfcNr = bIfcNr;
			m_szCulture = szCultureString;
			AddField("NAME", nameTB);
			AddField("DIRECTORY", dirTB).Text = cnfData.szBaseDir + "\\Programs";
			AddField("DBFILE", fileTB);
			progsNUD.Minimum = 1;
			progsNUD.Maximum = 99;
			AddField("NR_PROGS", progsNUD);
			segmNUD.Minimum = 1;
			segmNUD.Value = 10;
			AddField("ANZ_SEGM", segmNUD);
			AddField("ANZ_ADD", addNUD);
			AddField("NODECS", decsNUD);
			label27.Text = res.GetString("OPCPREFIX");
			label27.SetBounds(10, ClientSize.Height, 150, 20);
			textBox9.SetBounds(165, ClientSize.Height, 160, 20);
			btnOPCPrefix.Text = "...";
			btnOPCPrefix.SetBounds(330, ClientSize.Height, 35, 20);
			btnOPCPrefix.Click += delegate
			{
				// Server and node are read when the button is clicked, so they come from the
				// latest ShowDialog call.
				GetOPCPrefixFrm frm = new GetOPCPrefixFrm(new MSIResources(m_szCulture), m_szCulture);
				if (frm.ShowDialog(m_szServer, m_szNode) == DialogResult.OK)
					textBox9.Text = frm.m_OpcPrefix;
			};
			Controls.Add(label27);
			Controls.Add(textBox9);
			Controls.Add(btnOPCPrefix);
			// This empty row moves the buttons 28 pixels lower.
			AddField("", new Label());
			AddButtons();
		}

		public DialogResult ShowDialog(DataTable dt, DeviceControl dev, string szServer, string szNode)
		{
			m_szServer = szServer;
			m_szNode = szNode;
			// The new ID is one above the highest ID among the rows not deleted, and at least 1.
			// IDs 1 and 4 give 5, and an empty table gives 1. Deleted rows are skipped because
			// their fields cannot be read.
			int nId = 1;
			foreach (DataRow r in dt.Rows)
			{
				if (r.RowState != DataRowState.Deleted)
					nId = Math.Max(nId, Convert.ToInt32(r["Prog_ID"]) + 1);
			}
			nameTB.Text = res.GetString("POGRAMMER_DEFNAME") + nId.ToString();
			// The default name and file carry the same ID, such as Prog5.cdb.
			fileTB.Text = "Prog" + nId.ToString() + ".cdb";
			DialogResult result = ShowDialog();
			if (result != DialogResult.OK)
				return result;
			DataRow dr = dt.NewRow();
			dr["Prog_ID"] = nId;
			dr["Name"] = nameTB.Text.Trim();
			dr["Device"] = m_szDevName;
			dr["DeviceType"] = dev.m_deviceType;
			dr["IfcNo"] = m_IfcNr;
			dr["DevAddr"] = dev.m_usAddr;
			dr["Directory"] = dirTB.Text.Trim();
			dr["DBFile"] = fileTB.Text.Trim();
			dr["OPCPrefix"] = textBox9.Text.Trim();
			dr["NoDecs"] = (short)decsNUD.Value;
			dr["Nr_Progs"] = (short)progsNUD.Value;
			dr["Anz_Segm"] = (short)segmNUD.Value;
			dr["Anz_Add"] = (short)addNUD.Value;
			dr["Show"] = true;
			// The row is added only on OK.
			dt.Rows.Add(dr);
			return result;
		}
	}

	/// <summary>Asks which project is to be active when the designer closes.</summary>
	public class ActiveProjectForm : SimpleDialog
	{
		private ComboBox projectCB = new ComboBox();

		public ActiveProjectForm(string szCultureString, ProgramConfig cfgObj) : base(szCultureString, "ACTIVEPROJECT")
		{
			projectCB.DropDownStyle = ComboBoxStyle.DropDownList;
			AddField("PROJECT", projectCB);
			AddButtons();
		}

		/// <summary>The project chosen: the current one, or the one active at the start; the current on Cancel.</summary>
		public string GetProjectName(string szCurrent, string szAtStart)
		{
			projectCB.Items.Add(szCurrent);
			// The start project is offered only when it is set and differs from the current one,
			// so the list never holds the same name twice.
			if (!string.IsNullOrEmpty(szAtStart) && szAtStart != szCurrent)
				projectCB.Items.Add(szAtStart);
			// The current project is preselected, so OK without a change returns it.
			projectCB.SelectedIndex = 0;
			if (ShowDialog() != DialogResult.OK)
				return szCurrent;
			return (string)projectCB.SelectedItem;
		}
	}

	/// <summary>
	/// Picks an item of the project: mode 2 offers only the writable items (for WriteValue),
	/// mode 3 all items.
	/// </summary>
	public class SelectItemAndPid : SimpleDialog
	{
		private ListBox itemLB = new ListBox();
		private DataRow[] m_Rows;

		public SelectItemAndPid(DataTable dt, int nMode, string szCultureString) : base(szCultureString, "SELECTITEM")
		{
			// Accessrights is compared as an integer. Any mode other than 2 uses an empty filter,
			// which takes all rows, and the sort fixes the order shown.
			m_Rows = dt.Select(nMode == 2 ? "Convert(Accessrights, 'System.Int32') >= 2" : "", "Hierachie, Itemname");
			foreach (DataRow dr in m_Rows)
				itemLB.Items.Add(Convert.ToString(dr["Hierachie"]) + "/" + Convert.ToString(dr["Itemname"]) + " (" + Convert.ToString(dr["PID"]) + ")");
			AddField("ITEM", itemLB);
			// Setting DialogResult closes the modal dialog, so a double click acts like OK.
			itemLB.DoubleClick += delegate { DialogResult = DialogResult.OK; };
			AddButtons();
		}

		public DialogResult ShowDialog(ref string szItemName, ref int nPid)
		{
			DialogResult result = ShowDialog();
			// OK with nothing selected still returns OK and leaves both ref values as they were.
			if (result == DialogResult.OK && itemLB.SelectedIndex >= 0)
			{
				DataRow dr = m_Rows[itemLB.SelectedIndex];
				szItemName = Convert.ToString(dr["Itemname"]);
				nPid = Convert.ToInt32(dr["PID"]);
			}
			return result;
		}
	}
}
