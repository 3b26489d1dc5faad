using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

namespace GALMEVIA
{
    internal partial class MessageListForm : System.Windows.Forms.Form
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        internal C1.Win.C1FlexGrid.C1FlexGrid C1FG1;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.C1FG1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.C1FG1)).BeginInit();
            this.SuspendLayout();
            // 
            // C1FG1
            // 
            this.C1FG1.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.C1FG1.AllowEditing = false;
            this.C1FG1.ColumnInfo = "3,0,0,0,0,85,Columns:0{Width:139;Caption:\"Datum / Zeit\";}\t1{Width:38;Caption:\"" +
                "Status\";AllowEditing:False;}\t2{Width:150;Caption:\"Meldung\";AllowEditing:False;}" +
                "\t";
            this.C1FG1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1FG1.ExtendLastCol = true;
            this.C1FG1.Location = new System.Drawing.Point(0, 0);
            this.C1FG1.Margin = new System.Windows.Forms.Padding(4);
            this.C1FG1.Name = "C1FG1";
            this.C1FG1.Rows.Count = 16;
            this.C1FG1.Rows.DefaultSize = 17;
            this.C1FG1.Size = new System.Drawing.Size(1211, 526);
            this.C1FG1.TabIndex = 1;
            this.C1FG1.AfterSort += new C1.Win.C1FlexGrid.SortColEventHandler(this.C1FG1_AfterSort);
            // 
            // MessageListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1211, 526);
            this.Controls.Add(this.C1FG1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MessageListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MessageListForm";
            this.Load += new System.EventHandler(this.MessageListForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.C1FG1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
