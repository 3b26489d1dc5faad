using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Description of ConvertProgress.
	/// </summary>
	public class ConvertProgress : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

       /// <summary>
       /// Resource loading is not wrapped in try here, so a failure reaches the caller.
       /// </summary>
       public ConvertProgress(string szCultureString)
		{
			//
			// The InitializeComponent() call is required for Windows Forms
			// designer support.
			//
			InitializeComponent();

            // change label to selected culture
            MSIResources res;
            res = new MSIResources(szCultureString);
            res.ChangeTextInForm(this);
		}

       /// <summary>
       /// These are public so the caller sets progress and message directly. The form has no update
       /// method of its own.
       /// </summary>
       public System.Windows.Forms.ProgressBar progressBar1;
       public System.Windows.Forms.Label lblConvert;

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
	

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblConvert = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 69);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(432, 24);
            this.progressBar1.TabIndex = 0;
            // 
            // lblConvert
            // 
            this.lblConvert.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblConvert.Location = new System.Drawing.Point(8, 24);
            this.lblConvert.Name = "lblConvert";
            this.lblConvert.Size = new System.Drawing.Size(400, 24);
            this.lblConvert.TabIndex = 1;
            // 
            // ConvertProgress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(432, 93);
            this.Controls.Add(this.lblConvert);
            this.Controls.Add(this.progressBar1);
            this.Name = "ConvertProgress";
            this.Tag = "Res=FRM_CONVERTPROGRESS";
            this.Text = "Konvertier-Anzeige";
            this.ResumeLayout(false);

		}
 	}
}
