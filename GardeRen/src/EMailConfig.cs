/*
 * Shows one project's e-mail settings in a grid and writes any edits back to the program
 * configuration file. The constructor stores the configuration and culture, and ConfigFG then
 * fills the grid. Each cell edit rebuilds m_ChangedData from the whole grid and sets
 * m_bProjectChanged. The Save menu item and the toolbar button both call SaveChanges, which passes
 * that snapshot to ProgramConfig and clears the flag. Nothing can be saved until at least one edit
 * has been read without an exception.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using TordeVel;
using C1.Win.C1FlexGrid;

namespace GardeRen
{
	/// <summary>
	/// Zusammenfassung für EMailConfig.
	/// </summary>
	public class EMailConfig : System.Windows.Forms.Form
	{
        /// <summary>
        /// Of this configuration, only szName is used here, to pick which project's e-mail rows are
        /// loaded.
        /// </summary>
        private TordeVel.CONFIG m_cnfData;
        private ConfigFG cfgFG3;
		private System.Data.DataTable m_dtXML2;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton speichernToolStripButton;
		private System.Windows.Forms.HelpProvider helpProvider1;
        private string m_CultureString="de";
		public System.Windows.Forms.ImageList ImageList;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem FileMI;
		private System.Windows.Forms.ToolStripMenuItem SaveMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem ExitMI;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG3;
        /// <summary>
        /// Null until the first edit is read. Each edit replaces it with a new object rather than
        /// merging into the old one.
        /// </summary>
        private TordeVel.EMAILDATA m_ChangedData;
        /// <summary>
        /// Set once every cell has been read after an edit, and cleared only after a successful
        /// write. SaveChanges does nothing while it is false.
        /// </summary>
        private bool m_bProjectChanged = false;

		/// <summary>
		/// Stores the configuration and culture, then fills the grid through
		/// InitListViewForEmailData.
		/// </summary>
		public EMailConfig(string CultureString, TordeVel.CONFIG cnfData)
		{
            // Both fields must be assigned before InitListViewForEmailData runs, because it reads
            // the culture and the project name.
            m_cnfData = cnfData;
            m_CultureString = CultureString;
			//
			// Erforderlich für die Unterstützung des Windows Forms-Designers
			//
			InitializeComponent();
			// This call has to follow InitializeComponent, since it uses c1FG3 and the save
			// controls created there.
			InitListViewForEmailData();
		}
        /// <summary>
        /// Loads the e-mail rows for the project named m_cnfData.szName. Saving stays disabled
        /// until a cell is edited.
        /// </summary>
        private void InitListViewForEmailData()
        {
            this.SaveMI.Enabled = false;
            this.speichernToolStripButton.Enabled=false;
            // The wrapper keeps a reference to the form's grid control and formats it for the
            // given culture.
            this.cfgFG3 = new ConfigFG(this.c1FG3, m_CultureString); 
            this.m_dtXML2 =cfgFG3.SetEmailDataToGrid(m_cnfData.szName);
        }

        private void SaveMI_Click(object sender, System.EventArgs e)
        {
            // The menu item and the toolbar button share this one path, so they always behave the
            // same.
            SaveChanges();
        }

        private void speichernToolStripButton_Click(object sender, System.EventArgs e)
        {
            SaveChanges();
        }

        private void ExitMI_Click(object sender, System.EventArgs e)
        {
            // Closing does not call SaveChanges, so unsaved edits are dropped without a prompt.
            this.Close();
        }

        /// <summary>
        /// Any edit rebuilds the whole EMAILDATA from fixed rows 1 to 16 of column 1; e.Row does
        /// not select a field. The row order must match the layout written by SetEmailDataToGrid.
        /// </summary>
        private void c1FG3_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            try
            {
                int row = e.Row;
                this.m_ChangedData = new EMAILDATA();

                // Values are read from column 1 by fixed row index, so reordering the grid rows
                // shifts every field.
                m_ChangedData.SMTPServer = Convert.ToString(this.c1FG3[1, 1]);
                m_ChangedData.Account = Convert.ToString(this.c1FG3[2, 1]);
                m_ChangedData.Password = Convert.ToString(this.c1FG3[3, 1]);
                // A null cell converts to 0. Text that is not a whole number throws, which shows
                // the message and skips enabling save.
                m_ChangedData.Port = Convert.ToInt32(this.c1FG3[4, 1]);
                m_ChangedData.DisplayName = Convert.ToString(this.c1FG3[5, 1]);
                m_ChangedData.ReplyAddress = Convert.ToString(this.c1FG3[6, 1]);
                m_ChangedData.EmailTo = Convert.ToString(this.c1FG3[7, 1]);
                m_ChangedData.EmailToCC = Convert.ToString(this.c1FG3[8, 1]);
                m_ChangedData.EmailToBCC = Convert.ToString(this.c1FG3[9, 1]);
                // Rows 10 to 13 are check cells. Any state other than Checked, including no check
                // box, reads as false.
                if (c1FG3.GetCellCheck(10, 1)==CheckEnum.Checked)
                    m_ChangedData.Active = true; else m_ChangedData.Active = false;
                if (c1FG3.GetCellCheck(11, 1)==CheckEnum.Checked)
                    m_ChangedData.Message = true; else m_ChangedData.Message = false;
                if (c1FG3.GetCellCheck(12, 1)==CheckEnum.Checked)
                    m_ChangedData.AlarmIn = true; else m_ChangedData.AlarmIn = false;
                if (c1FG3.GetCellCheck(13, 1)==CheckEnum.Checked)
                    m_ChangedData.AlarmOut = true; else m_ChangedData.AlarmOut = false;
                m_ChangedData.Subject = Convert.ToString(this.c1FG3[14, 1]);
                m_ChangedData.Attachment = Convert.ToString(this.c1FG3[15, 1]);
                // This cell is converted the same way as Port: a null cell gives 0, and text that
                // is not a whole number throws.
                m_ChangedData.Maxtime = Convert.ToInt32(this.c1FG3[16, 1]);

                // The flag and the save controls are set only after every cell has converted, so a
                // conversion error leaves them as they were.
                this.m_bProjectChanged = true;
                this.SaveMI.Enabled = true;
                this.speichernToolStripButton.Enabled = true;
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }
        /// <summary>
        /// Writes only after an edit, into the configuration file for the current software type. If
        /// Open fails, nothing is written and the change flag stays set.
        /// </summary>
        private void SaveChanges()
        {
            if (m_bProjectChanged)
            {
                ProgramConfig cfg = new ProgramConfig();
                // Open returns false on failure, and then no data is written.
                if (cfg.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                {
                    cfg.AddEmailDataToProject(this.m_ChangedData);
                    cfg.Update();
                    // The flag is cleared only after Update returns. This method catches nothing,
                    // so an exception in the add or the update leaves the flag set.
                    this.m_bProjectChanged = false;
                }
            }
            // Both save controls are disabled in every case. They turn on again only after the
            // next edit.
            this.SaveMI.Enabled = false;
            this.speichernToolStripButton.Enabled = false;
        }
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is disposed here, and it owns the ImageList.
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
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMailConfig));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.speichernToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.FileMI = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ExitMI = new System.Windows.Forms.ToolStripMenuItem();
            this.c1FG3 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG3)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.speichernToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(538, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // speichernToolStripButton
            // 
            this.speichernToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.speichernToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("speichernToolStripButton.Image")));
            this.speichernToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.speichernToolStripButton.Name = "speichernToolStripButton";
            this.speichernToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.speichernToolStripButton.Text = "&Speichern";
            this.speichernToolStripButton.Click += new System.EventHandler(this.speichernToolStripButton_Click);
            // 
            // ImageList
            // 
            this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
            this.ImageList.TransparentColor = System.Drawing.Color.Teal;
            this.ImageList.Images.SetKeyName(0, "");
            this.ImageList.Images.SetKeyName(1, "");
            this.ImageList.Images.SetKeyName(2, "");
            this.ImageList.Images.SetKeyName(3, "");
            this.ImageList.Images.SetKeyName(4, "");
            this.ImageList.Images.SetKeyName(5, "");
            this.ImageList.Images.SetKeyName(6, "");
            this.ImageList.Images.SetKeyName(7, "");
            this.ImageList.Images.SetKeyName(8, "");
            this.ImageList.Images.SetKeyName(9, "");
            this.ImageList.Images.SetKeyName(10, "");
            this.ImageList.Images.SetKeyName(11, "");
            this.ImageList.Images.SetKeyName(12, "");
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMI});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(538, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // FileMI
            // 
            this.FileMI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SaveMI,
            this.toolStripSeparator2,
            this.ExitMI});
            this.FileMI.Name = "FileMI";
            this.FileMI.Size = new System.Drawing.Size(44, 20);
            this.FileMI.Tag = "FileMI";
            this.FileMI.Text = "Datei";
            // 
            // SaveMI
            // 
            this.SaveMI.Name = "SaveMI";
            this.SaveMI.Size = new System.Drawing.Size(152, 22);
            this.SaveMI.Tag = "SaveMI";
            this.SaveMI.Text = "Speichern";
            this.SaveMI.Click += new System.EventHandler(this.SaveMI_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // ExitMI
            // 
            this.ExitMI.Name = "ExitMI";
            this.ExitMI.Size = new System.Drawing.Size(152, 22);
            this.ExitMI.Tag = "ExitMI";
            this.ExitMI.Text = "Beenden";
            this.ExitMI.Click += new System.EventHandler(this.ExitMI_Click);
            // 
            // c1FG3
            // 
            this.c1FG3.ColumnInfo = "2,1,0,0,0,85,Columns:";
            this.c1FG3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FG3.ExtendLastCol = true;
            this.c1FG3.Location = new System.Drawing.Point(0, 49);
            this.c1FG3.Name = "c1FG3";
            this.c1FG3.Rows.Count = 13;
            this.c1FG3.Rows.DefaultSize = 17;
            this.c1FG3.Size = new System.Drawing.Size(538, 272);
            this.c1FG3.TabIndex = 10;
            this.c1FG3.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_AfterEdit);
            // 
            // EMailConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 321);
            this.Controls.Add(this.c1FG3);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Name = "EMailConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=FRM_EMAIL";
            this.Text = "EMailConfig";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
