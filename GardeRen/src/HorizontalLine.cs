using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GardeRen
{
	/// <summary>
	/// Summary description for HorizontalLine.
	/// </summary>
	public class HorizontalLine : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// HorizontalLine has no drawing code. Its look comes only from the red BackColor and the
		/// 150 by 4 size set in InitializeComponent.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HorizontalLine()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.Color.Red;
			this.Name = "HorizontalLine";
			this.Size = new System.Drawing.Size(150, 4);
		}
		#endregion

	}
}
