/*
 * Loads the HisGroups table through OleDb into a DataTable, shows it in a FlexGrid, copies each
 * grid edit back into the matching DataRow, and writes all pending inserts, updates and deletes to
 * the database when the save button is clicked. Grid columns 1 and 2 hold table fields 2 and 1,
 * and InitGrid, AfterEdit and the new-row handler all depend on that swap. Grid rows below the
 * header must stay in the same order as the non-deleted DataTable rows, because an edit finds its
 * DataRow by counting. When the use button is shown, choosing a row and clicking it stores the
 * group name and closes with OK; otherwise the dialog result stays Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Zusammenfassung für HisGrp.
	/// </summary>
	public class HisGroupForm : System.Windows.Forms.Form
	{
		TordeVel.PELRAVELResources m_Res;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton TSBtn_SaveHisGrp;
		private C1.Win.C1FlexGrid.C1FlexGrid c1FG1;
		private System.Windows.Forms.ToolStripButton TSBtn_NewHisGrp;
		private string m_CultureString = "de";
		private string m_conn;
		/// <summary>
		/// Adapter and table live as long as the dialog: InitGrid fills them and builds the write
		/// commands, edits change m_dt, and the save handler sends m_dt back through m_da.
		/// </summary>
		private OleDbDataAdapter m_da;
		private DataTable m_dt;

		/// <summary>
		/// Read by the caller after the dialog closes with OK; only TSBtn_UseHisGrp_Click sets it.
		/// </summary>
		public string m_GroupName;
		private ToolStripButton TSBtn_UseHisGrp;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton TSBtn_DelHisGrp;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Item table handed to the picker dialog and to the tooltip text lookup for the enable-bit
		/// column.
		/// </summary>
		private DataTable m_dtItem;
		private ToolTip toolTip1;
		private CONFIG m_cnfData;

		/// <summary>
		/// bShowUseGrp shows or hides the button that picks a group and closes the dialog. The
		/// result starts as Cancel, so only TSBtn_UseHisGrp_Click reports OK.
		/// </summary>
		public HisGroupForm(string szCulture, string conn, bool bShowUseGrp, DataTable dtItem, CONFIG cnfData)
		{
			// Erforderlich für die Windows Form-Designerunterstützung
			InitializeComponent();
			// Namen der lokalisierten Textressourcen laden
			m_CultureString = szCulture;
			m_Res = new TordeVel.PELRAVELResources(m_CultureString);
			m_Res.ChangeTextInForm(this);
			m_conn = conn;
			m_dtItem = dtItem;
			m_cnfData = cnfData;
			TSBtn_UseHisGrp.Visible = bShowUseGrp;
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Called from the Load handler. It reads the whole table sorted by group name, then lets
		/// OleDbCommandBuilder derive the insert, delete and update commands from the SELECT so the
		/// save handler can write m_dt back.
		/// </summary>
		private void InitGrid()
		{
			try
			{
				// Only the header row is kept, so an empty table leaves a grid with headers and no
				// data rows.
				c1FG1.Rows.Count = 1;
				c1FG1.Cols.Count = 7;
				string cmd = "SELECT * FROM HisGroups ORDER BY Historiengruppe";

				m_da = new OleDbDataAdapter(cmd, m_conn);
				m_dt = new DataTable("HisGroups");
				m_da.Fill(m_dt);
				
				// Commands zu diesem Adapter erzeugen für das Update der DB
				OleDbCommandBuilder cb = new OleDbCommandBuilder(m_da);
				m_da.InsertCommand = cb.GetInsertCommand();
				m_da.DeleteCommand = cb.GetDeleteCommand();
				m_da.UpdateCommand = cb.GetUpdateCommand();

                if ((m_dt!=null) && (m_dt.Rows.Count >0))
				{
					c1FG1.Rows.Count = m_dt.Rows.Count+1;
					int i = 1;
					foreach (DataRow dr in m_dt.Rows)
					{
						// Grid row i shows m_dt.Rows[i-1], because row 0 is the header. AfterEdit
						// counts only rows not marked Deleted to find the DataRow.
						c1FG1[i, 0] = dr[0];	// Historiengruppe	
						c1FG1[i, 1] = dr[2];	// Path
						c1FG1[i, 2] = dr[1];	// Intv
						c1FG1[i, 3] = dr[3];	// Ringbuffer
						c1FG1[i, 4] = dr[4];	// Time
						c1FG1[i, 5] = dr[5];   // EnableBit
						c1FG1[i, 6] = dr[6];   // Readonly
						i++;
					}
				}
				c1FG1[0, 0] = m_Res.GetString("HIS_GROUP");
				c1FG1[0, 1] = m_Res.GetString("HIS_PATH");
				c1FG1[0, 2] = m_Res.GetString("HIS_INTV");
				c1FG1[0, 3] = m_Res.GetString("HIS_RINGBUFFER");
				c1FG1[0, 4] = m_Res.GetString("HIS_STORETIME");
				c1FG1[0, 5] = m_Res.GetString("HIS_ENABLEBIT");
				// The "|..." list puts a button in the enable-bit cells, handled by
				// c1FG1_CellButtonClick. AfterEdit tests for this exact string and stores such
				// cells unmapped.
				c1FG1.Cols[5].ComboList = "|...";
				c1FG1[0, 6] = m_Res.GetString("HIS_READONLY");

                c1FG1.AutoSizeCols();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Swaps a numeric cell value for the combo text at the same position in the int[] kept in
		/// the style's UserData. Example: list "Off|On" with data {0,1} and cell "1" gives "On",
		/// and cell "7" gives "Off". Text that matches a list item is kept trimmed. Anything else
		/// becomes the first item. Without UserData only 0 maps.
		/// </summary>
		private void SetCellToCombolistItem(int row, int col)
		{
			if (c1FG1[row, col] == null) return;
			CellRange rg = c1FG1.GetCellRange(row, col, row, col);
			if (rg.Style == null) return;
			if (rg.Style.ComboList.Trim() == "") return;
			object data = rg.Style.UserData;
			int[] itemsID = { 0 };
			if (data != null)
				itemsID = (int[])data;
			string[] items = rg.Style.ComboList.Split('|');
			if (items.Length < 1) return;
			string it = c1FG1[row, col].ToString();
			if (char.IsNumber(it.Trim(), 0))
			{
				int vid = Convert.ToInt32(it.Trim(), 10);
				for (int i = 0; i < itemsID.Length; i++)
				{
					if (itemsID[i] == vid)
					{
						c1FG1[row, col] = items[i];
						return;
					}
				}
				c1FG1[row, col] = items[0];
				return;
			}
			foreach (string valueItem in items)
			{
				if (valueItem.Trim().CompareTo(it.Trim()) == 0)
				{
					c1FG1[row, col] = it.Trim();
					return;
				}
			}
			c1FG1[row, col] = items[0];
		}

		/// <summary>
		/// Slot für Button "Speichern" in der ToolStrip
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void speichernToolStripButton_Click(object sender, EventArgs e)
		{
			// After Update, AcceptChanges drops rows marked Deleted from m_dt, so later counting
			// in GetDataRowForGridRow lines up with the grid again. If Update throws, the save
			// button stays enabled and the changes remain pending.
			try
			{
				m_da.Update(m_dt);
				m_dt.AcceptChanges();
				TSBtn_SaveHisGrp.Enabled = false;
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		/// <summary>
		/// fragt beim Löschen eines Eintrags nach Bestätigung. Wenn nein, Löschen abbrechen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void c1FG1_BeforeDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// A grid delete goes through the same confirmation as the toolbar button. The grid row
			// stays if the user answers No or no DataRow matches the name.
			string sz = Convert.ToString(c1FG1[e.Row, 0]);
			if(!DeleteRow(sz))
			{
				e.Cancel = true;
			}
        }


        private void HisGroupForm_Load(object sender, EventArgs e)
        {
            InitGrid();
        }

		/// <summary>
		/// Turns a finished cell edit into a DataRow change. Example: an edit in grid row 2, column
		/// 1 writes field 2 of the second non-deleted row. Checkbox cells store true or false.
		/// Combo cells other than "|..." store the mapped ID. All other cells store the cell value.
		/// c1FG1_CellButtonClick also calls this directly after it writes an ID.
		/// </summary>
		private void c1FG1_AfterEdit(object sender, RowColEventArgs e)
		{
			DataRow dr = null;
			try
			{
				int lastModifiedRow = e.Row;
				int lastModifiedCol = e.Col;
				if(lastModifiedRow > 0 && lastModifiedRow <= m_dt.Rows.Count)
				{
					dr = GetDataRowForGridRow(lastModifiedRow);
					if (dr == null || dr.RowState == DataRowState.Deleted) return;
					if(lastModifiedCol >= 0 && lastModifiedCol < c1FG1.Cols.Count &&
						lastModifiedCol < dr.ItemArray.Length)
					{
						int dbField = 0;
						if(lastModifiedCol == 1)
							dbField = 2;
						else if(lastModifiedCol == 2)
							dbField = 1;
						else
							dbField = lastModifiedCol;
						if(c1FG1[lastModifiedRow, lastModifiedCol] !=null)
						{
							CellRange rg = c1FG1.GetCellRange(lastModifiedRow, lastModifiedCol, lastModifiedRow, lastModifiedCol);
							// GetCellCheck returns neither Checked nor Unchecked for cells without
							// a checkbox, so those fall through to the combo and plain branches.
							CheckEnum chk = c1FG1.GetCellCheck(lastModifiedRow, lastModifiedCol);
							if(chk==CheckEnum.Checked)
							{
								dr[dbField] = true;
							}
							else if(chk==CheckEnum.Unchecked)
							{
								dr[dbField] = false;
							}
							else if(rg.Style != null && !string.IsNullOrEmpty(rg.Style.ComboList) && rg.Style.ComboList.Trim() != "|...")
							{
								dr[dbField] = GetValueFromComboList(
									rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG1[lastModifiedRow, lastModifiedCol]);
							}
							else
							{
								dr[dbField] = c1FG1[lastModifiedRow, lastModifiedCol];
							}
							TSBtn_SaveHisGrp.Enabled = true;
						}
					}
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		/// <summary>
		/// Maps a 1-based grid row to the DataRow at the same position, skipping Deleted rows.
		/// Example: rows A (deleted), B, C with gridRow 2 give C. A grid row past the last live row
		/// gives null.
		/// </summary>
		private DataRow GetDataRowForGridRow(int gridRow)
		{
			int n = 0;
			foreach (DataRow r in m_dt.Rows)
			{
				if (r.RowState == DataRowState.Deleted) continue;
				n++;
				if (n == gridRow) return r;
			}
			return null;
		}

		/// <summary>
		/// Reverse of the combo display: finds the trimmed cell text among the list items and
		/// returns the int at the same index of data. Example: "Off|On" with {0,1} and "On" gives
		/// 1. Non-string values and text not found come back unchanged. The loop stops at the
		/// shorter of items and numbers.
		/// </summary>
		private object GetValueFromComboList(string comboList, object data, object cellValue)
		{
			object ret = cellValue;
			string combo = comboList;
			int[] numbers = {0};
			string[] items = combo.Split('|');
			if (comboList.Trim() == "|...")
				return cellValue;
			if (cellValue.GetType() != typeof(string))
				return ret;
			if (data != null)
				numbers = (int[]) data;
			for (int j = 0; j < items.Length && j < numbers.Length; j++)
			{
				if (items[j].Trim().CompareTo(((string) cellValue).Trim()) == 0)
				{
					ret = numbers[j];
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Appends a grid row and a DataRow with the same defaults, both at the end, so the order
		/// stays aligned. The name uses the grid index: with two existing rows the new one is
		/// "Hist3". The row is inserted on the next save.
		/// </summary>
		private void neuToolStripButton_Click(object sender, EventArgs e)
		{
			c1FG1.Rows.Add();
			int nRow = c1FG1.Rows.Count-1;
			DataRow dr = m_dt.NewRow();
			c1FG1[nRow, 0] = "Hist" + nRow;	// Historiengruppe
			c1FG1[nRow, 1] = ".\\HIS";	// Path
			c1FG1[nRow, 2] = 5000;	// Intv
			c1FG1[nRow, 3] = true;	// Ringbuffer
			c1FG1[nRow, 4] = 40;	// Time
			c1FG1[nRow, 5] = 0;   // EnableBit
			c1FG1[nRow, 6] = false; // Readonly

			
			dr[0] = "Hist" + nRow;	// Historiengruppe	
			dr[2] = ".\\HIS";	// Path
			dr[1] = 5000;	// Intv
			dr[3] = true;	// Ringbuffer
			dr[4] = 40;	// Time
			dr[5] = 0;   // EnableBit
			dr[6] = false; // Readonly
			m_dt.Rows.Add(dr);
			TSBtn_SaveHisGrp.Enabled = true;
		}

		/// <summary>
		/// eine Zeile mit HistGroup szGroup aus Array löschen
		/// </summary>
		/// <param name="szGroup"></param>
		/// <returns></returns>
		private bool DeleteRow(string szGroup)
		{
			DataRow dr = null;
			try
			{
				if(m_dt!=null && m_dt.Rows.Count>0 && !string.IsNullOrEmpty(szGroup))
				{
					DialogResult res;
					string sz = m_Res.GetString("MSG_HISGRPDEL");
					sz = sz.Replace("%GROUP%", szGroup);
					res = MessageBox.Show(sz, 
						m_Res.GetString("MSG_DEL"), 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if(res==DialogResult.Yes)
					{
						for(int i=0; i<m_dt.Rows.Count; i++)
						{
							dr = m_dt.Rows[i];
							if (dr.RowState == DataRowState.Deleted) continue;
							string s1 = DBUTILS.GetDbValue("Dummy", "Historiengruppe", dr);
							if(s1 == szGroup)
							{
								m_dt.Rows[i].Delete();
								return true;
							}
						}
					}
					else
						return false;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, 
					m_Res.GetString("ERROR"), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}

		/// <summary>
		/// Any grid row removal leaves pending changes, so saving is offered again.
		/// </summary>
		private void c1FG1_AfterDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			TSBtn_SaveHisGrp.Enabled = true;
		}

		/// <summary>
		/// A single selected row below the header enables delete and use only if its group cell has
		/// text. c1FG1_Click repeats this check for clicks that do not change the selection.
		/// </summary>
		private void c1FG1_AfterSelChange(object sender, RangeEventArgs e)
		{
			if(e.NewRange.r1 > 0 && e.NewRange.r1==e.NewRange.r2)
			{
				string szGrp = Convert.ToString(c1FG1[e.NewRange.r1, 0]);
				if(string.IsNullOrEmpty(szGrp))
				{
					TSBtn_DelHisGrp.Enabled = false;
					TSBtn_UseHisGrp.Enabled = false;
				}
				else
				{
					TSBtn_DelHisGrp.Enabled = true;
					TSBtn_UseHisGrp.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Only a single-row selection picks a group. Its name is handed to the caller through
		/// m_GroupName before the dialog closes.
		/// </summary>
		private void TSBtn_UseHisGrp_Click(object sender, EventArgs e)
		{
			if (c1FG1.Selection.IsValid && c1FG1.Selection.r1 == c1FG1.Selection.r2)
			{
				m_GroupName = Convert.ToString(c1FG1[c1FG1.Selection.r1, 0]);
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void c1FG1_Click(object sender, EventArgs e)
		{
			if(c1FG1.Selection.r1 > 0 && c1FG1.Selection.r1 == c1FG1.Selection.r2)
			{
				string szGrp = Convert.ToString(c1FG1[c1FG1.Selection.r1, 0]);
				if(string.IsNullOrEmpty(szGrp))
				{
					TSBtn_DelHisGrp.Enabled = false;
					TSBtn_UseHisGrp.Enabled = false;
				}
				else
				{
					TSBtn_DelHisGrp.Enabled = true;
					TSBtn_UseHisGrp.Enabled = true;
				}
			}
		}
		/// <summary>
		/// wird in der Symbolleiste der gewählte Item gelöscht
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TSBtn_DelHisGrp_Click(object sender, EventArgs e)
		{
			// The grid row is removed only after DeleteRow has marked its DataRow, which keeps
			// grid and table in step.
			int selRow = c1FG1.Selection.r1;
			string szGrp = Convert.ToString(c1FG1[selRow, 0]);
			if(DeleteRow(szGrp))
			{
				c1FG1.Rows.Remove(selRow);
				TSBtn_SaveHisGrp.Enabled = true;
			}
		}

		/// <summary>
		/// When the user confirms with a name and an ID above zero, the ID goes into the cell and
		/// AfterEdit is run so the DataRow gets it. Any other result leaves the cell as it was.
		/// </summary>
		private void c1FG1_CellButtonClick(object sender, RowColEventArgs e)
		{
			string itemName = null;
			int itemID = 0;
			SelectItemAndPid spid = new SelectItemAndPid(m_dtItem, 3, m_CultureString);
			if(spid.ShowDialog(ref itemName, ref itemID) == DialogResult.OK)
			{
				if(itemName !=null && itemID > 0)
				{
				  c1FG1[e.Row, e.Col] = itemID;
				  c1FG1_AfterEdit(sender, e);
				}
			}
		}

		/// <summary>
		/// Over the enable-bit column the tooltip shows the text CHECKUTIL builds from "#PID" and
		/// the cell value, or the always-enabled text for values of 0 or less. Other columns clear
		/// it. The tooltip is only reset when the text changes. Exceptions, such as a header cell
		/// over column 5, leave the tooltip as it was.
		/// </summary>
		private void c1FG1_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				int row = c1FG1.MouseRow;
				int col = c1FG1.MouseCol;
				string szt = "";
				if(col == 5)
				{
					int cellValue = Convert.ToInt32(c1FG1[row, col]);
					if(cellValue > 0)
					{
						string cmd = "#PID" + c1FG1[row, col].ToString();
						szt = CHECKUTIL.ReplacePIDsByItemID(cmd, m_dtItem, m_Res, m_cnfData, m_CultureString);
					}
					else
						szt = m_Res.GetString("ALWAYS_ENABLED");
				}
				if(szt != toolTip1.GetToolTip(c1FG1))
				{
					toolTip1.SetToolTip(c1FG1, szt);
				}
			}
			catch{}
		}
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns toolTip1 and is disposed with the form.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HisGroupForm));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.TSBtn_NewHisGrp = new System.Windows.Forms.ToolStripButton();
			this.TSBtn_DelHisGrp = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.TSBtn_SaveHisGrp = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.TSBtn_UseHisGrp = new System.Windows.Forms.ToolStripButton();
			this.c1FG1 = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.c1FG1)).BeginInit();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSBtn_NewHisGrp,
            this.TSBtn_DelHisGrp,
            this.toolStripSeparator6,
            this.TSBtn_SaveHisGrp,
            this.toolStripSeparator1,
            this.TSBtn_UseHisGrp});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(688, 25);
			this.toolStrip1.TabIndex = 17;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// TSBtn_NewHisGrp
			// 
			this.TSBtn_NewHisGrp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.TSBtn_NewHisGrp.Image = ((System.Drawing.Image)(resources.GetObject("TSBtn_NewHisGrp.Image")));
			this.TSBtn_NewHisGrp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.TSBtn_NewHisGrp.Name = "TSBtn_NewHisGrp";
			this.TSBtn_NewHisGrp.Size = new System.Drawing.Size(23, 22);
			this.TSBtn_NewHisGrp.Text = "&Neu";
			this.TSBtn_NewHisGrp.Click += new System.EventHandler(this.neuToolStripButton_Click);
			// 
			// TSBtn_DelHisGrp
			// 
			this.TSBtn_DelHisGrp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.TSBtn_DelHisGrp.Enabled = false;
			this.TSBtn_DelHisGrp.Image = ((System.Drawing.Image)(resources.GetObject("TSBtn_DelHisGrp.Image")));
			this.TSBtn_DelHisGrp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.TSBtn_DelHisGrp.Name = "TSBtn_DelHisGrp";
			this.TSBtn_DelHisGrp.Size = new System.Drawing.Size(23, 22);
			this.TSBtn_DelHisGrp.Text = "&Ausschneiden";
			this.TSBtn_DelHisGrp.Click += new System.EventHandler(this.TSBtn_DelHisGrp_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
			// 
			// TSBtn_SaveHisGrp
			// 
			this.TSBtn_SaveHisGrp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.TSBtn_SaveHisGrp.Enabled = false;
			this.TSBtn_SaveHisGrp.Image = ((System.Drawing.Image)(resources.GetObject("TSBtn_SaveHisGrp.Image")));
			this.TSBtn_SaveHisGrp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.TSBtn_SaveHisGrp.Name = "TSBtn_SaveHisGrp";
			this.TSBtn_SaveHisGrp.Size = new System.Drawing.Size(23, 22);
			this.TSBtn_SaveHisGrp.Text = "&Speichern";
			this.TSBtn_SaveHisGrp.Click += new System.EventHandler(this.speichernToolStripButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.AutoSize = false;
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(25, 25);
			// 
			// TSBtn_UseHisGrp
			// 
			this.TSBtn_UseHisGrp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.TSBtn_UseHisGrp.Enabled = false;
			this.TSBtn_UseHisGrp.Image = ((System.Drawing.Image)(resources.GetObject("TSBtn_UseHisGrp.Image")));
			this.TSBtn_UseHisGrp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.TSBtn_UseHisGrp.Name = "TSBtn_UseHisGrp";
			this.TSBtn_UseHisGrp.Size = new System.Drawing.Size(23, 22);
			this.TSBtn_UseHisGrp.Text = "toolStripButton1";
			this.TSBtn_UseHisGrp.ToolTipText = "Übernehmen";
			this.TSBtn_UseHisGrp.Visible = false;
			this.TSBtn_UseHisGrp.Click += new System.EventHandler(this.TSBtn_UseHisGrp_Click);
			// 
			// c1FG1
			// 
			this.c1FG1.AllowDelete = true;
			this.c1FG1.AutoSearchDelay = 2D;
			this.c1FG1.ColumnInfo = resources.GetString("c1FG1.ColumnInfo");
			this.c1FG1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.c1FG1.ExtendLastCol = true;
			this.c1FG1.Location = new System.Drawing.Point(0, 25);
			this.c1FG1.Name = "c1FG1";
			this.c1FG1.Rows.Count = 2;
			this.c1FG1.Rows.DefaultSize = 17;
			this.c1FG1.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.Always;
			this.c1FG1.Size = new System.Drawing.Size(688, 398);
			this.c1FG1.TabIndex = 18;
			this.c1FG1.AfterDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_AfterDeleteRow);
			this.c1FG1.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_CellButtonClick);
			this.c1FG1.Click += new System.EventHandler(this.c1FG1_Click);
			this.c1FG1.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_BeforeDeleteRow);
			this.c1FG1.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_AfterEdit);
			this.c1FG1.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.c1FG1_AfterSelChange);
			this.c1FG1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.c1FG1_MouseMove);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// HisGroupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(688, 423);
			this.Controls.Add(this.c1FG1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "HisGroupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=FRM_HISGRP";
			this.Text = "Historiengruppen";
            this.Load += new System.EventHandler(this.HisGroupForm_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.c1FG1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
