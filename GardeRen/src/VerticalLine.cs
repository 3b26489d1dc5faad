using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GardeRen 
{
	/// <summary>
	/// Zusammenfassung für VerticalLine.
	/// </summary>
	public class VerticalLine : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A red 4-pixel-wide strip. The line is drawn only through the designer's background
		/// colour and size; there is no paint code.
		/// </summary>
		public VerticalLine()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// VerticalLine
			// 
			this.BackColor = System.Drawing.Color.Red;
			this.Name = "VerticalLine";
			this.Size = new System.Drawing.Size(4, 120);

		}
		#endregion
	}
}
