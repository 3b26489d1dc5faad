/*
 * A find-and-replace dialog that works on one column of a C1FlexGrid. The constructor takes the
 * grid, a start row and column, a DataTable and two flags, and disables the replace controls when
 * the column is read-only or search-only mode is set. Search walks down from the stored row,
 * selects the first cell that contains the search text and stores that row, so a single replace
 * acts on the last match. Each replacement goes through UTILSCONFIG.AfterEditItemtable; a negative
 * result puts the old cell value back and calls it again. Closing returns OK once any replacement
 * has been accepted, otherwise Cancel.
 */
namespace GardeRen
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using System.Data;
    using C1.Win.C1FlexGrid;

	/// <summary>
	/// Summary description for SearchAndChange.
	/// </summary>
	public class SearchAndChange : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox searchText;
		public System.Windows.Forms.TextBox replaceText;
		private System.Windows.Forms.Button searchBTN;
		private System.Windows.Forms.Button replaceBTN;
		private System.Windows.Forms.Button replaceAllBTN;
		private System.Windows.Forms.Button closeBTN;
		/// <summary>
		/// Result handed back on close: it starts as Cancel, becomes OK after the first accepted
		/// replacement and is never reset to Cancel.
		/// </summary>
		private DialogResult m_DialogResult=DialogResult.Cancel;
		C1FlexGrid m_c1FG;
		/// <summary>
		/// Row of the last match. Search resumes at the row below it and single replace edits it,
		/// so the start row passed in is skipped by the first search.
		/// </summary>
		int m_nRow;
		/// <summary>
		/// Fixed for the dialog's life; every search and replacement stays in this column.
		/// </summary>
		int m_nColumn;
		TordeVel.PELRAVELResources res;
        DataTable m_dt;
        /// <summary>
        /// Also read by replaceText_TextChanged and searchBTN_Click, so the replace buttons stay
        /// off in this mode.
        /// </summary>
        bool m_bSearchOnly;
        bool m_bOldModbusFormat = true;        
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /*
         * @method          ------->SearchAndChange
         * @description     ------->Constructor
         * @param1          ------->Type:   C1FlexGrid
         *                          Desc:   C1FlexGrid
         * @param2          ------->Type:   int
         *                          Desc:   Active Row
         * @param3          ------->Type:   int
         *                          Desc:   Active Column
         * @param4          ------->Type:   DataTable
         *                          Desc:   DataTable. To update error
         * @param5          ------->Type:   string
         *                          Desc:   Culture
         * @param6          ------->Type:   bool
         *                          Desc:   true: only search
         *                                  false: search and change
         * @param7          ------->Type:   bool
         *                          Desc:   true: old modbus format
         *                                  false: Enron modbus format
         * 
         * @return          ------->Type:   void
         */
		public SearchAndChange( C1FlexGrid c1FlexGrid, int nRow, int nColumn, DataTable dt, string szCultureString, bool bOnlySearch, bool bOldModbusFormat)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_bOldModbusFormat = bOldModbusFormat;
			m_c1FG=c1FlexGrid;
			m_nRow=nRow;
			m_nColumn=nColumn;
            m_dt=dt;
			// Texts are swapped to the given culture after InitializeComponent, so all controls
			// already exist when ChangeTextInForm runs.
			res = new TordeVel.PELRAVELResources(szCultureString);
			res.ChangeTextInForm(this);
            m_bSearchOnly = bOnlySearch;
            // A read-only column also greys out the replace label, which search-only mode below
            // leaves enabled.
            if ((m_c1FG.Cols[nColumn]).AllowEditing == false)
            {
                label2.Enabled = false;
                replaceText.Enabled = false ;
                replaceBTN.Enabled = false;
                replaceAllBTN.Enabled = false;
            }
            if (bOnlySearch == true)
            {
                replaceText.Enabled = false;
                replaceBTN.Enabled = false;
                replaceAllBTN.Enabled = false;
            }
			// Row 0 is used as the header. Its text is appended to the title, e.g. "Search"
			// becomes "Search: Address".
			this.Text=this.Text+": "+m_c1FG[0,nColumn].ToString();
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


		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.searchText = new System.Windows.Forms.TextBox();
            this.replaceText = new System.Windows.Forms.TextBox();
            this.searchBTN = new System.Windows.Forms.Button();
            this.replaceBTN = new System.Windows.Forms.Button();
            this.replaceAllBTN = new System.Windows.Forms.Button();
            this.closeBTN = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 0;
            this.label1.Tag = "Res=LBL_SEARCH";
            this.label1.Text = "Suchen nach:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 112);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.TabIndex = 1;
            this.label2.Tag = "Res=LBL_REPLACE";
            this.label2.Text = "Ersetzen durch:";
            // 
            // searchText
            // 
            this.searchText.Location = new System.Drawing.Point(96, 48);
            this.searchText.Name = "searchText";
            this.searchText.Size = new System.Drawing.Size(280, 20);
            this.searchText.TabIndex = 2;
            this.searchText.TextChanged += new System.EventHandler(this.searchText_TextChanged);
            this.searchText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.searchText_KeyUp);
            // 
            // replaceText
            // 
            this.replaceText.Location = new System.Drawing.Point(96, 112);
            this.replaceText.Name = "replaceText";
            this.replaceText.Size = new System.Drawing.Size(280, 20);
            this.replaceText.TabIndex = 3;
            this.replaceText.TextChanged += new System.EventHandler(this.replaceText_TextChanged);
            // 
            // searchBTN
            // 
            this.searchBTN.Enabled = false;
            this.searchBTN.Location = new System.Drawing.Point(414, 24);
            this.searchBTN.Name = "searchBTN";
            this.searchBTN.Size = new System.Drawing.Size(134, 24);
            this.searchBTN.TabIndex = 4;
            this.searchBTN.Tag = "Res=BTN_SEARCH";
            this.searchBTN.Text = "Suchen (Alt + S)";
            this.searchBTN.Click += new System.EventHandler(this.searchBTN_Click);
            // 
            // replaceBTN
            // 
            this.replaceBTN.Enabled = false;
            this.replaceBTN.Location = new System.Drawing.Point(414, 64);
            this.replaceBTN.Name = "replaceBTN";
            this.replaceBTN.Size = new System.Drawing.Size(134, 24);
            this.replaceBTN.TabIndex = 5;
            this.replaceBTN.Tag = "Res=BTN_REPLACE";
            this.replaceBTN.Text = "Ersetzen (Alt + E)";
            this.replaceBTN.Click += new System.EventHandler(this.replaceBTN_Click);
            // 
            // replaceAllBTN
            // 
            this.replaceAllBTN.Enabled = false;
            this.replaceAllBTN.Location = new System.Drawing.Point(414, 104);
            this.replaceAllBTN.Name = "replaceAllBTN";
            this.replaceAllBTN.Size = new System.Drawing.Size(134, 24);
            this.replaceAllBTN.TabIndex = 6;
            this.replaceAllBTN.Tag = "Res=BTN_REPLACEALL";
            this.replaceAllBTN.Text = "Alle ersetzen (Alt + A)";
            this.replaceAllBTN.Click += new System.EventHandler(this.replaceAllBTN_Click);
            // 
            // closeBTN
            // 
            this.closeBTN.Location = new System.Drawing.Point(414, 144);
            this.closeBTN.Name = "closeBTN";
            this.closeBTN.Size = new System.Drawing.Size(134, 24);
            this.closeBTN.TabIndex = 7;
            this.closeBTN.Tag = "Res=BTN_CLOSE";
            this.closeBTN.Text = "Schließen";
            this.closeBTN.Click += new System.EventHandler(this.closeBTN_Click);
            // 
            // SearchAndChange
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(552, 190);
            this.Controls.Add(this.closeBTN);
            this.Controls.Add(this.replaceAllBTN);
            this.Controls.Add(this.replaceBTN);
            this.Controls.Add(this.searchBTN);
            this.Controls.Add(this.replaceText);
            this.Controls.Add(this.searchText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchAndChange";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=FRM_SEARCH";
            this.Text = "SearchAndChange";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SearchAndChange_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
        /*
         * @method          ------->searchBTN_Click
         * @description     ------->Event Handler for search Button
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   EventArgs
         *                          Desc:   Event Arguments
         * 
         * @return          ------->Type:   void
         */
		private void searchBTN_Click(object sender, System.EventArgs e)
		{
			int nCol=m_nColumn;
			// Disabled first, so after a failed search replace cannot act on the row of an earlier
			// match.
			replaceBTN.Enabled=false;
			// There is no wrap-around. With m_nRow 3 and matches in rows 2 and 7, the first click
			// selects row 7; the next click finds nothing and leaves m_nRow at 7.
			for (int i=m_nRow+1;i<m_c1FG.Rows.Count;i++)
			{
				string szValue=Convert.ToString(m_c1FG[i,nCol]);
				// The match is case-sensitive and may sit anywhere inside the cell text. An empty
				// cell yields an empty string, which never contains the non-empty search text that
				// enables the button.
				if (szValue!=null && szValue.IndexOf(searchText.Text)!=-1)
				{
					m_c1FG.Select(i,nCol);
                    // Editability is checked again on each match before replace is offered.
                    if ((m_c1FG.Cols[m_nColumn]).AllowEditing == false )
                    {
                        label2.Enabled = false;
                        replaceText.Enabled = false;
                        replaceBTN.Enabled = false;
                        replaceAllBTN.Enabled = false;
                    }
                    else if (m_bSearchOnly == false)
                    {
                        replaceBTN.Enabled = true;
                    }
					// Stored so that replaceBTN_Click and the next search both start from this
					// match.
					m_nRow=i;
					return;
				}
			}			
		}


        /*
         * @method          ------->replaceBTN_Click
         * @description     ------->Event Handler for replace Button
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   EventArgs
         *                          Desc:   Event Arguments
         * 
         * @return          ------->Type:   void
         */
		private void replaceBTN_Click(object sender, System.EventArgs e)
		{
			// Disabled at once, so each match is replaced at most once until the next search.
			replaceBTN.Enabled=false;
			string szValue=Convert.ToString(m_c1FG[m_nRow,m_nColumn]);
			if (szValue!=null)
			{
                // Checked again because the search text may have been edited since the search.
                int nIndex = szValue.IndexOf(searchText.Text);
				if ( nIndex !=-1)
				{
					object szOldValue=m_c1FG[m_nRow,m_nColumn];
					// Replace changes every occurrence in the cell, e.g. "a-a" with "a" → "b"
					// gives "b-b". An empty replace text deletes the matches.
					m_c1FG[m_nRow,m_nColumn]=szValue.Replace(searchText.Text,replaceText.Text);
                    // The grid is written before the call, which sees the new value. Any negative
                    // result means the edit was rejected.
                    if (UTILSCONFIG.AfterEditItemtable(m_dt, m_c1FG, m_nRow, m_bOldModbusFormat ) >= 0)
					{
						m_DialogResult=DialogResult.OK;
					}
					else
					{
                        // The original object, not its string form, is put back, and the second
                        // call processes the row again with that value.
                        m_c1FG[m_nRow, m_nColumn] = szOldValue;
                        UTILSCONFIG.AfterEditItemtable(m_dt, m_c1FG, m_nRow, m_bOldModbusFormat);
					} 
				}
			}
		}


        /*
         * @method          ------->replaceAllBTN_Click
         * @description     ------->Event Handler for replaceAll Button
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   EventArgs
         *                          Desc:   Event Arguments
         * 
         * @return          ------->Type:   void
         */
		private void replaceAllBTN_Click(object sender, System.EventArgs e)
		{
			int nCol=m_nColumn;
			replaceBTN.Enabled=false;
			// Starts below the header row. It ignores m_nRow and the current selection and scans
			// the whole column.
			for (int i=1;i<m_c1FG.Rows.Count;i++)
			{
				string szValue=Convert.ToString(m_c1FG[i,nCol]);
				if (szValue!=null && szValue.IndexOf(searchText.Text)!=-1)
				{
					object szOldValue=m_c1FG[i,nCol];
					m_c1FG[i,nCol]=szValue.Replace(searchText.Text,replaceText.Text);
                    // Stops at the first rejected row after restoring it. Rows changed before it
                    // stay changed, and m_DialogResult stays OK if any of them succeeded.
                    if (UTILSCONFIG.AfterEditItemtable(m_dt, m_c1FG, i, m_bOldModbusFormat ) < 0)
					{
						m_c1FG[i,nCol]=szOldValue;
                        UTILSCONFIG.AfterEditItemtable(m_dt, m_c1FG, i, m_bOldModbusFormat);
						return;
					} 
					m_DialogResult=DialogResult.OK;
				}
			}
		}

        /*
         * @method          ------->searchText_TextChanged
         * @description     ------->Event Handler for search textbox "TextChanged" event
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   EventArgs
         *                          Desc:   Event Arguments
         * 
         * @return          ------->Type:   void
         */
		private void searchText_TextChanged(object sender, System.EventArgs e)
		{
            // Each nonempty search text lets the replace-all rule in replaceText_TextChanged be
            // checked again.
            if (searchText.Text.Length > 0)
            {
                searchBTN.Enabled = true;
                replaceText_TextChanged(sender, e);
            }
            else
            {
                // An empty search disables every action, including a replace still pending from an
                // earlier match.
                searchBTN.Enabled = false;
                replaceBTN.Enabled = false;
                replaceAllBTN.Enabled = false;
            }
		}

        /*
         * @method          ------->closeBTN_Click
         * @description     ------->Event Handler for closeButton
         * @param1          ------->Type:   EventArgs
         *                          Desc:   Event Arguments
         * 
         * @return          ------->Type:   void
         */
        private void closeBTN_Click(object sender, System.EventArgs e)
        {
            // The stored result is used, so the caller can tell whether the grid or DataTable
            // changed.
            this.DialogResult = m_DialogResult;
            Close();
        }


        /*
         * @method          ------->replaceText_TextChanged
         * @description     ------->Event Handler for replaceText textbox "TextChanged" event
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   EventArgs
         *                          Desc:   Event Arguments
         * 
         * @return          ------->Type:   void
         */
        private void replaceText_TextChanged(object sender, System.EventArgs e)
        {
            // This only ever enables the button. Clearing the replace text leaves replace-all on;
            // only an empty search text turns it off.
            if (searchText.Text.Length > 0 && replaceText.Text.Length > 0 && m_bSearchOnly == false)
            {
                replaceAllBTN.Enabled = true;
            }
        }

        /*
         * @method          ------->SearchAndChange_KeyUp
         * @description     ------->Delegate for KeyUp event of form
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   KeyEventArgs
         *                          Desc:   Event Args
         * 
         * @return          ------->Type:   void
         */
        private void SearchAndChange_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview lets the form see these keys before the focused text box. Each shortcut
            // only runs when its button is enabled, so keyboard and mouse follow the same state.
            if (e.Alt == true && e.KeyCode == Keys.S && searchBTN.Enabled == true)
            {
                e.SuppressKeyPress = true;
                searchBTN_Click(sender, e);
            }
            else if ( e.Alt == true && e.KeyCode == Keys.E && replaceBTN.Enabled == true)
            {
                e.SuppressKeyPress = true;
                replaceBTN_Click(sender, e);
            }
            else if (e.Alt == true && e.KeyCode == Keys.A && replaceAllBTN.Enabled == true)
            {
                e.SuppressKeyPress = true;
                replaceAllBTN_Click(sender, e);
            }
        }

        /*
         * @method          ------->searchText_KeyUp
         * @description     ------->Delegate for KeyUp event of searchText textbox
         *                          used in kind of dummy
         * @param1          ------->Type:   object
         *                          Desc:   Sender
         * @param2          ------->Type:   KeyEventArgs
         *                          Desc:   Event Args
         * 
         * @return          ------->Type:   void
         */
        private void searchText_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }
	}
}
