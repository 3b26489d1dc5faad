using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GardeRen.Properties;

namespace GardeRen
{
partial class DeviceControl
{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose( );
			}
			base.Dispose( disposing );
		}

        /// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent( )
        {
            this.components = new System.ComponentModel.Container( );
            this.panel1 = new System.Windows.Forms.Panel( );
            this.DevContextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.DelDeviceMI = new System.Windows.Forms.ToolStripMenuItem( );
            this.CopyDevMI = new System.Windows.Forms.ToolStripMenuItem( );
            this.ChangeDevAddrMI = new System.Windows.Forms.ToolStripMenuItem( );
            this.lblDescr = new System.Windows.Forms.Label( );
            this.lblAddr = new System.Windows.Forms.Label( );
            this.lblDevice = new System.Windows.Forms.Label( );
            this.pictureBox1 = new System.Windows.Forms.PictureBox( );
            this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
            this.panel1.SuspendLayout( );
            this.DevContextMenuStrip.SuspendLayout( );
            ( ( System.ComponentModel.ISupportInitialize )( this.pictureBox1 ) ).BeginInit( );
            this.SuspendLayout( );
            //
            // panel1
            //
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.ContextMenuStrip = this.DevContextMenuStrip;
            this.panel1.Controls.Add( this.lblDescr );
            this.panel1.Controls.Add( this.lblAddr );
            this.panel1.Controls.Add( this.lblDevice );
            this.panel1.Controls.Add( this.pictureBox1 );
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point( 0, 0 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 101, 109 );
            this.panel1.TabIndex = 1;
            this.panel1.Click += new System.EventHandler( this.panel1_Click );
            this.panel1.MouseEnter += new System.EventHandler( this.panel1_MouseEnter );
            this.panel1.MouseLeave += new System.EventHandler( this.panel1_MouseLeave );
            //
            // DevContextMenuStrip
            //
            this.DevContextMenuStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.DelDeviceMI,
            this.CopyDevMI,
            this.ChangeDevAddrMI} );
            this.DevContextMenuStrip.Name = "DevContextMenuStrip";
            this.DevContextMenuStrip.Size = new System.Drawing.Size( 162, 70 );
            this.DevContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler( this.DevContextMenuStrip_Opening );
            //
            // DelDeviceMI
            //
            this.DelDeviceMI.Name = "DelDeviceMI";
            this.DelDeviceMI.Size = new System.Drawing.Size( 161, 22 );
            this.DelDeviceMI.Text = "Gerät löschen";
            this.DelDeviceMI.Click += new System.EventHandler( this.DelDeviceMI_Click );
            //
            // CopyDevMI
            //
            this.CopyDevMI.Name = "CopyDevMI";
            this.CopyDevMI.Size = new System.Drawing.Size( 161, 22 );
            this.CopyDevMI.Text = "Gerät kopieren";
            this.CopyDevMI.Click += new System.EventHandler( this.CopyDevMI_Click );
            //
            // ChangeDevAddrMI
            //
            this.ChangeDevAddrMI.Name = "ChangeDevAddrMI";
            this.ChangeDevAddrMI.Size = new System.Drawing.Size( 161, 22 );
            this.ChangeDevAddrMI.Text = "Adresse ändern";
            this.ChangeDevAddrMI.Click += new System.EventHandler( this.ChangeDevAddrMI_Click );

			//
			// lblDescr
			//
			this.lblDescr.AutoSize = true;
			this.lblDescr.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ) );
			this.lblDescr.ForeColor = System.Drawing.Color.Blue;
			this.lblDescr.Location = new System.Drawing.Point( 3, 65 );
			this.lblDescr.Margin = new System.Windows.Forms.Padding( 0 );
			this.lblDescr.MinimumSize = new System.Drawing.Size( 80, 0 );
			this.lblDescr.Name = "lblDescr";
			this.lblDescr.Size = new System.Drawing.Size( 80, 17 );
			this.lblDescr.TabIndex = 3;
			this.lblDescr.Text = "Description";
			this.lblDescr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblDescr.Click += new System.EventHandler( this.lblDevice_Click );
			//
            // lblAddr
            //
			this.lblAddr.AutoSize = true;
            this.lblAddr.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ) );
			this.lblAddr.Location = new System.Drawing.Point( 1, 83 );
			this.lblAddr.MinimumSize = new System.Drawing.Size( 80, 0 );
			this.lblAddr.Name = "lblAddr";
			this.lblAddr.Size = new System.Drawing.Size( 80, 17 );
			this.lblAddr.TabIndex = 2;
			this.lblAddr.Text = "Adr.: 1";
			this.lblAddr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblAddr.Click += new System.EventHandler( this.lblAddr_Click );
			//
            // lblDevice
            //
			this.lblDevice.AutoSize = true;
			this.lblDevice.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ) );
			this.lblDevice.Location = new System.Drawing.Point( 6, 48 );
			this.lblDevice.Margin = new System.Windows.Forms.Padding( 0 );
			this.lblDevice.MinimumSize = new System.Drawing.Size( 80, 0 );
			this.lblDevice.Name = "lblDevice";
			this.lblDevice.Size = new System.Drawing.Size( 80, 17 );
			this.lblDevice.TabIndex = 1;
			this.lblDevice.Text = "KS98";
			this.lblDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblDevice.Click += new System.EventHandler( this.lblDevice_Click );
			//
            // pictureBox1
            //
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.ContextMenuStrip = this.DevContextMenuStrip;
			this.pictureBox1.Image = global::GardeRen.Properties.Resources.Ks40_front;
			this.pictureBox1.Location = new System.Drawing.Point( 17, 0 );
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size( 48, 48 );
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler( this.pictureBox1_Click );

			this.AutoSize = true;
			this.ContextMenuStrip = this.DevContextMenuStrip;
			this.Controls.Add( this.panel1 );
			this.Name = "DeviceControl";
			this.Size = new System.Drawing.Size( 101, 109 );
			this.BackColorChanged += new System.EventHandler( this.DeviceControl_BackColorChanged );
			this.MouseEnter += new System.EventHandler( this.DeviceControl_MouseEnter );
			this.MouseLeave += new System.EventHandler( this.DeviceControl_MouseLeave );
			this.panel1.ResumeLayout( false );
			this.panel1.PerformLayout( );
			this.DevContextMenuStrip.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.pictureBox1 ) ).EndInit( );
			this.ResumeLayout( false );
		}

		#endregion

        private Panel panel1;
		public Label lblDevice;
		private Label lblAddr;
        public ushort m_usAddr;
		public short m_deviceType;
        public byte m_IfcNr;
        public byte m_DevIfcNr;
        private PictureBox pictureBox1;
        private ContextMenuStrip DevContextMenuStrip;
        private ToolStripMenuItem DelDeviceMI;
        private ToolStripMenuItem ChangeDevAddrMI;
        public IfcControl m_ParentIfcCtrl;
        private ToolStripMenuItem CopyDevMI;
        public event EventHandler DeleteDevice;
        public event EventHandler CopyDevice;
        public event EventHandler ChangeDeviceAddr;
        public HorizontalLine hLine1;
        public HorizontalLine hLine2;
        public VerticalLine vLine1;
        public Label lblDescr;
        public VerticalLine vLine2;
        private ToolTip toolTip1;
        private string m_CultureString = "de";
        public string m_Description = "";

} // class DeviceControl : UserControl
}
