/*
 * Modal dialog that lists the projects from the program configuration file and returns the one the
 * user picks. The constructor fills the sorted list box, and GetProjectName then shows the form
 * and reads the selection. OK stays disabled until the selection changes, so it cannot confirm an
 * empty choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GardeRen
{
	public class ProjectSelection : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lBxProjects;
		private System.Windows.Forms.Button BtnOK;
		private System.Windows.Forms.Button BtnCancel;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Loads localized control texts for the given culture before filling the list, so the
		/// labels are already translated when the form is shown.
		/// </summary>
		public ProjectSelection(string szCultureString) {
			//
			// Erforderlich für Windows Form-Designer-Unterstützung
			//
			InitializeComponent();

			TordeVel.PELRAVELResources resources = new TordeVel.PELRAVELResources(szCultureString);
			resources.ChangeTextInForm(this);

			TordeVel.ProgramConfig config = new TordeVel.ProgramConfig();
			// Projects are listed only if Open succeeds and GetProjects returns a table; otherwise
			// the list box stays empty.
			if (config.Open(TordeVel.MSIFILES.CONFIG(CONSTANTS.GetSwType()))) {
				System.Data.DataTable Projects = config.GetProjects();
				if (Projects != null) {
					System.Data.DataRow Row = null;
					string szProject = null;

					this.lBxProjects.Items.Clear();
					for (int i=0; i<Projects.Rows.Count; i++) {
						Row = Projects.Rows[i];
						// A DBNull ProjectName would make this cast throw out of the constructor.
						szProject = (string)Row["ProjectName"];
						this.lBxProjects.Items.Add(szProject);
					}
				}

			}
			// Close is called whether or not Open succeeded.
			config.Close();
		}
		/// <summary>
		/// Blocks until the dialog closes. It returns szCurrentProject unchanged on Cancel or when
		/// nothing is selected, so callers can pass the current value and always use the result.
		/// </summary>
		public string GetProjectName(string szCurrentProject) {
			string retValue = szCurrentProject;
			if (this.ShowDialog() == DialogResult.OK) {
				if (this.lBxProjects.SelectedIndex >= 0)
					retValue = (string)this.lBxProjects.Items[this.lBxProjects.SelectedIndex];
			}

			return retValue;
		}
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
			this.lBxProjects = new System.Windows.Forms.ListBox();
			this.BtnOK = new System.Windows.Forms.Button();
			this.BtnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lBxProjects
			// 
            this.lBxProjects.Location = new System.Drawing.Point(24, 24);
			this.lBxProjects.Name = "lBxProjects";
            this.lBxProjects.Size = new System.Drawing.Size(240, 160);
			this.lBxProjects.Sorted = true;
			this.lBxProjects.TabIndex = 0;
			this.lBxProjects.SelectedIndexChanged += new System.EventHandler(this.lBxProjects_SelectedIndexChanged);
			// 
			// BtnOK
			// 
            this.BtnOK.Enabled = false;
            this.BtnOK.Location = new System.Drawing.Point(40, 208);
			this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(72, 32);
			this.BtnOK.TabIndex = 1;
			this.BtnOK.Tag = "Res=BTN_OK";
			this.BtnOK.Text = "OK";
			this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// BtnCancel
			// 
			this.BtnCancel.Location = new System.Drawing.Point(160, 208);
			this.BtnCancel.Name = "BtnCancel";
			this.BtnCancel.Size = new System.Drawing.Size(72, 32);
			this.BtnCancel.TabIndex = 2;
			this.BtnCancel.Tag = "Res=BTN_CANCEL";
			this.BtnCancel.Text = "Abbrechen";
			this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
			// 
			// ProjectSelection
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.BtnCancel);
			this.Controls.Add(this.BtnOK);
			this.Controls.Add(this.lBxProjects);
			this.Name = "ProjectSelection";
			this.Tag = "Res=FRM_PROJECTSEL";
			this.Text = "Projekt - Auswahl";
			this.ResumeLayout(false);

		}
		#endregion

		private void BtnOK_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.OK;
		}

		private void BtnCancel_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// This is the only place OK is enabled, so a selection is required before the dialog can
		/// return OK.
		/// </summary>
		private void lBxProjects_SelectedIndexChanged(object sender, System.EventArgs e) {
			BtnOK.Enabled = true;
		}

	}
}
