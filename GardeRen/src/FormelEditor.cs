/*
 * A modal formula editor: ShowDialog(ref) loads the caller's formula into a multiline text box,
 * and the operator, function and item buttons insert tokens at the caret through AddToFormelText.
 * The accept handler checks the text with FormelParser.CheckFormularExpression against the item
 * table. Only when that check passes is the trimmed text stored in m_szFormel, which ShowDialog
 * hands back to the caller. On a failed check the dialog stays open, shows a localized message
 * chosen by the error code and marks the reported position. Mouse movement over the box refreshes
 * a tooltip built from the formula by CHECKUTIL.ReplacePIDsByItemID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;


using TordeVel;
namespace GardeRen
{
	/// <summary>
	/// Zusammenfassung für FormelEditor.
	/// </summary>
	public class FormelEditor : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TextBox formelTextBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button plusBTN;
		private System.Windows.Forms.Button minusBTN;
		private System.Windows.Forms.Button multBTN;
		private System.Windows.Forms.Button divBTN;
		private System.Windows.Forms.Button moduloBTN;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button binaryOrBTN;
		private System.Windows.Forms.Button binaryAndBTN;
		private System.Windows.Forms.Button condOrBTN;
		private System.Windows.Forms.Button condAndBTN;
		private System.Windows.Forms.Button exorBTN;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button equalBTN;
		private System.Windows.Forms.Button ungleichBTN;
		private System.Windows.Forms.Button smallerBTN;
		private System.Windows.Forms.Button biggerBTN;
		private System.Windows.Forms.Button biggerequalBTN;
		private System.Windows.Forms.Button smallerequalBTN;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button sqrtBTN;
		private System.Windows.Forms.Button logBTN;
		private System.Windows.Forms.Button lnBTN;
		private System.Windows.Forms.Button expBTN;
		private System.Windows.Forms.Button sqrBTN;
		private System.Windows.Forms.Button powBTN;
		private System.Windows.Forms.Button fabsBTN;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Button insItemBTN;
		private System.Windows.Forms.Button thisItemBTN;
        /// <summary>
        /// Item table handed in by the caller; it is passed to the item picker, the parser check
        /// and the tooltip helper.
        /// </summary>
        private System.Data.DataTable m_dt;
        /// <summary>
        /// Used only when building the tooltip text in formelTextBox_MouseMove.
        /// </summary>
        private CONFIG m_cnfData;
		private HelpProvider helpProvider1;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Button atanBTN;
		private System.Windows.Forms.Button asinBTN;
		private System.Windows.Forms.Button tanBTN;
		private System.Windows.Forms.Button acosBTN;
		private System.Windows.Forms.Button cosBTN;
		private System.Windows.Forms.Button sinBTN;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Button elapsedBTN;
		private System.Windows.Forms.Button sawBTN;
		private System.Windows.Forms.Button toggleBTN;
		private System.Windows.Forms.Button timesBTN;
		private System.Windows.Forms.Button degreeBTN;
		private System.Windows.Forms.Button radianBTN;
		private System.Windows.Forms.ComboBox timesCB;
		private System.Windows.Forms.ComboBox elapsedCB;
		private System.Windows.Forms.Button gradientBTN;
		private ToolTip toolTip1;
        /// <summary>
        /// Localized strings for captions, combo entries and messages; it is created in the
        /// constructor before anything calls GetString.
        /// </summary>
        private PELRAVELResources res;
        /// <summary>
        /// Value returned through ShowDialog's ref parameter; it is overwritten only after a
        /// successful check, so cancelling returns the caller's input unchanged.
        /// </summary>
        string m_szFormel = "";
        string m_CultureString = "de";

        // Rückgabewerte der Formelprüfung
        private const ulong ERR_OK = 0;
        private const ulong ERR_IS_ERROR_ITEM = 2;
        private const ulong ERR_TWO_POINTS = 3;
        private const ulong ERR_INVALID_CHAR = 4;
        private const ulong ERR_NO_CLOSING = 5;
        private const ulong ERR_NEGATIVE = 6;
        private const ulong ERR_NO_OPENING = 7;
        private const ulong ERR_DIV_BY_ZERO = 8;
        private const ulong ERR_UNEXPECTED_CHAR = 9;
        private const ulong ERR_INVALID_RANGE = 10;
        private const ulong ERR_OVERFLOW = 11;
        private const ulong ERR_UNKNOWN_ITEM = 12;
        private const ulong ERR_EXCEPTION = 15;

        /// <summary>
        /// The order matters: InitializeComponent must create the controls first, and res must
        /// exist before the two combo builders call res.GetString. An exception anywhere in the try
        /// block is swallowed, so the remaining steps are skipped and the combos keep their
        /// designer items; the cursor is reset in either case.
        /// </summary>
        public FormelEditor(DataTable dt, string CultureString, CONFIG cnfdata)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
            m_dt = dt;
            m_CultureString = CultureString;
            m_cnfData = cnfdata;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The help file path is the startup folder joined with the file name that
                // MSIFILES.HELP returns for the software type and culture.
                helpProvider1.HelpNamespace = System.Windows.Forms.Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);
                res = new PELRAVELResources(m_CultureString);
                res.ChangeTextInForm(this);
				// These replace the designer item lists, and their entry order must match the
				// index switches in GetTimeMode and GetElapsedMode.
				MakeTimeCombobox();
				MakeElapsedTimeCombobox();
            }
            catch
			{
			}
            this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a managed dispose releases the designer container; the base call always runs.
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
        /// Overload that adds an in/out formula. For example, passing "  a+b " shows "a+b". Cancel
        /// returns "  a+b " untouched, while an accepted check returns the trimmed box text. A null
        /// input shows an empty box, and it stays null on cancel.
        /// </summary>
        public DialogResult ShowDialog(ref string szFormel)
        {
            m_szFormel = szFormel;
            if (m_szFormel != null)
            {
                formelTextBox.Text = m_szFormel.Trim();
            }
            else
            {
                formelTextBox.Text = "";
            }

            // This blocks until the form closes; btnExecute_Click decides whether OK actually
            // closes it.
            DialogResult dr = base.ShowDialog();
            szFormel = m_szFormel;
            return dr; 
        }
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.formelTextBox = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.moduloBTN = new System.Windows.Forms.Button();
			this.divBTN = new System.Windows.Forms.Button();
			this.multBTN = new System.Windows.Forms.Button();
			this.minusBTN = new System.Windows.Forms.Button();
			this.plusBTN = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.exorBTN = new System.Windows.Forms.Button();
			this.binaryOrBTN = new System.Windows.Forms.Button();
			this.binaryAndBTN = new System.Windows.Forms.Button();
			this.condOrBTN = new System.Windows.Forms.Button();
			this.condAndBTN = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.smallerequalBTN = new System.Windows.Forms.Button();
			this.biggerequalBTN = new System.Windows.Forms.Button();
			this.equalBTN = new System.Windows.Forms.Button();
			this.ungleichBTN = new System.Windows.Forms.Button();
			this.smallerBTN = new System.Windows.Forms.Button();
			this.biggerBTN = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.fabsBTN = new System.Windows.Forms.Button();
			this.powBTN = new System.Windows.Forms.Button();
			this.sqrBTN = new System.Windows.Forms.Button();
			this.expBTN = new System.Windows.Forms.Button();
			this.lnBTN = new System.Windows.Forms.Button();
			this.logBTN = new System.Windows.Forms.Button();
			this.sqrtBTN = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnExecute = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.thisItemBTN = new System.Windows.Forms.Button();
			this.insItemBTN = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.degreeBTN = new System.Windows.Forms.Button();
			this.radianBTN = new System.Windows.Forms.Button();
			this.atanBTN = new System.Windows.Forms.Button();
			this.asinBTN = new System.Windows.Forms.Button();
			this.tanBTN = new System.Windows.Forms.Button();
			this.acosBTN = new System.Windows.Forms.Button();
			this.cosBTN = new System.Windows.Forms.Button();
			this.sinBTN = new System.Windows.Forms.Button();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.gradientBTN = new System.Windows.Forms.Button();
			this.elapsedCB = new System.Windows.Forms.ComboBox();
			this.timesCB = new System.Windows.Forms.ComboBox();
			this.elapsedBTN = new System.Windows.Forms.Button();
			this.sawBTN = new System.Windows.Forms.Button();
			this.toggleBTN = new System.Windows.Forms.Button();
			this.timesBTN = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.SuspendLayout();
			// 
			// formelTextBox
			// 
			this.formelTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.formelTextBox.Location = new System.Drawing.Point(8, 16);
			this.formelTextBox.MaxLength = 255;
			this.formelTextBox.Multiline = true;
			this.formelTextBox.Name = "formelTextBox";
			this.formelTextBox.Size = new System.Drawing.Size(768, 152);
			this.formelTextBox.TabIndex = 0;
			this.formelTextBox.TextChanged += new System.EventHandler(this.formelTextBox_TextChanged);
			this.formelTextBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.formelTextBox_MouseMove);
			this.formelTextBox.CursorChanged += new System.EventHandler(this.formelTextBox_CursorChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.moduloBTN);
			this.groupBox1.Controls.Add(this.divBTN);
			this.groupBox1.Controls.Add(this.multBTN);
			this.groupBox1.Controls.Add(this.minusBTN);
			this.groupBox1.Controls.Add(this.plusBTN);
			this.groupBox1.Location = new System.Drawing.Point(8, 200);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(264, 64);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "Res=ARITHM_OP";
			this.groupBox1.Text = "Arithmetic operators";
			// 
			// moduloBTN
			// 
			this.moduloBTN.Location = new System.Drawing.Point(208, 24);
			this.moduloBTN.Name = "moduloBTN";
			this.moduloBTN.Size = new System.Drawing.Size(48, 24);
			this.moduloBTN.TabIndex = 4;
			this.moduloBTN.Text = "MOD";
			this.moduloBTN.Click += new System.EventHandler(this.moduloBTN_Click);
			// 
			// divBTN
			// 
			this.divBTN.Location = new System.Drawing.Point(160, 24);
			this.divBTN.Name = "divBTN";
			this.divBTN.Size = new System.Drawing.Size(32, 24);
			this.divBTN.TabIndex = 3;
			this.divBTN.Text = "/";
			this.divBTN.Click += new System.EventHandler(this.divBTN_Click);
			// 
			// multBTN
			// 
			this.multBTN.Location = new System.Drawing.Point(112, 24);
			this.multBTN.Name = "multBTN";
			this.multBTN.Size = new System.Drawing.Size(32, 24);
			this.multBTN.TabIndex = 2;
			this.multBTN.Text = "*";
			this.multBTN.Click += new System.EventHandler(this.multBTN_Click);
			// 
			// minusBTN
			// 
			this.minusBTN.Location = new System.Drawing.Point(64, 24);
			this.minusBTN.Name = "minusBTN";
			this.minusBTN.Size = new System.Drawing.Size(32, 24);
			this.minusBTN.TabIndex = 1;
			this.minusBTN.Text = "-";
			this.minusBTN.Click += new System.EventHandler(this.minusBTN_Click);
			// 
			// plusBTN
			// 
			this.plusBTN.Location = new System.Drawing.Point(16, 24);
			this.plusBTN.Name = "plusBTN";
			this.plusBTN.Size = new System.Drawing.Size(32, 24);
			this.plusBTN.TabIndex = 0;
			this.plusBTN.Text = "+";
			this.plusBTN.Click += new System.EventHandler(this.plusBTN_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.exorBTN);
			this.groupBox2.Controls.Add(this.binaryOrBTN);
			this.groupBox2.Controls.Add(this.binaryAndBTN);
			this.groupBox2.Controls.Add(this.condOrBTN);
			this.groupBox2.Controls.Add(this.condAndBTN);
			this.groupBox2.Location = new System.Drawing.Point(304, 200);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(264, 64);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Tag = "Res=LOGIC_OP";
			this.groupBox2.Text = "Logic operators";
			// 
			// exorBTN
			// 
			this.exorBTN.Location = new System.Drawing.Point(208, 24);
			this.exorBTN.Name = "exorBTN";
			this.exorBTN.Size = new System.Drawing.Size(48, 24);
			this.exorBTN.TabIndex = 4;
			this.exorBTN.Text = "EXOR";
			this.exorBTN.Click += new System.EventHandler(this.exorBTN_Click);
			// 
			// binaryOrBTN
			// 
			this.binaryOrBTN.Location = new System.Drawing.Point(160, 24);
			this.binaryOrBTN.Name = "binaryOrBTN";
			this.binaryOrBTN.Size = new System.Drawing.Size(32, 24);
			this.binaryOrBTN.TabIndex = 3;
			this.binaryOrBTN.Text = "|";
			this.binaryOrBTN.Click += new System.EventHandler(this.binaryOrBTN_Click);
			// 
			// binaryAndBTN
			// 
			this.binaryAndBTN.Location = new System.Drawing.Point(112, 24);
			this.binaryAndBTN.Name = "binaryAndBTN";
			this.binaryAndBTN.Size = new System.Drawing.Size(32, 24);
			this.binaryAndBTN.TabIndex = 2;
			this.binaryAndBTN.Text = "&&";
			this.binaryAndBTN.Click += new System.EventHandler(this.binaryAndBTN_Click);
			// 
			// condOrBTN
			// 
			this.condOrBTN.Location = new System.Drawing.Point(64, 24);
			this.condOrBTN.Name = "condOrBTN";
			this.condOrBTN.Size = new System.Drawing.Size(32, 24);
			this.condOrBTN.TabIndex = 1;
			this.condOrBTN.Text = "||";
			this.condOrBTN.Click += new System.EventHandler(this.condOrBTN_Click);
			// 
			// condAndBTN
			// 
			this.condAndBTN.Location = new System.Drawing.Point(16, 24);
			this.condAndBTN.Name = "condAndBTN";
			this.condAndBTN.Size = new System.Drawing.Size(32, 24);
			this.condAndBTN.TabIndex = 0;
			this.condAndBTN.Text = "&&&&";
			this.condAndBTN.Click += new System.EventHandler(this.condAndBTN_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.smallerequalBTN);
			this.groupBox3.Controls.Add(this.biggerequalBTN);
			this.groupBox3.Controls.Add(this.equalBTN);
			this.groupBox3.Controls.Add(this.ungleichBTN);
			this.groupBox3.Controls.Add(this.smallerBTN);
			this.groupBox3.Controls.Add(this.biggerBTN);
			this.groupBox3.Location = new System.Drawing.Point(8, 280);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(304, 64);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Tag = "Res=COMP_OP";
			this.groupBox3.Text = "Compare operators";
			// 
			// smallerequalBTN
			// 
			this.smallerequalBTN.Location = new System.Drawing.Point(160, 24);
			this.smallerequalBTN.Name = "smallerequalBTN";
			this.smallerequalBTN.Size = new System.Drawing.Size(32, 24);
			this.smallerequalBTN.TabIndex = 5;
			this.smallerequalBTN.Text = "<=";
			this.smallerequalBTN.Click += new System.EventHandler(this.smallerequalBTN_Click);
			// 
			// biggerequalBTN
			// 
			this.biggerequalBTN.Location = new System.Drawing.Point(64, 24);
			this.biggerequalBTN.Name = "biggerequalBTN";
			this.biggerequalBTN.Size = new System.Drawing.Size(32, 24);
			this.biggerequalBTN.TabIndex = 4;
			this.biggerequalBTN.Text = ">=";
			this.biggerequalBTN.Click += new System.EventHandler(this.biggerequalBTN_Click);
			// 
			// equalBTN
			// 
			this.equalBTN.Location = new System.Drawing.Point(256, 24);
			this.equalBTN.Name = "equalBTN";
			this.equalBTN.Size = new System.Drawing.Size(32, 24);
			this.equalBTN.TabIndex = 3;
			this.equalBTN.Text = "=";
			this.equalBTN.Click += new System.EventHandler(this.equalBTN_Click);
			// 
			// ungleichBTN
			// 
			this.ungleichBTN.Location = new System.Drawing.Point(208, 24);
			this.ungleichBTN.Name = "ungleichBTN";
			this.ungleichBTN.Size = new System.Drawing.Size(32, 24);
			this.ungleichBTN.TabIndex = 2;
			this.ungleichBTN.Text = "<>";
			this.ungleichBTN.Click += new System.EventHandler(this.ungleichBTN_Click);
			// 
			// smallerBTN
			// 
			this.smallerBTN.Location = new System.Drawing.Point(112, 24);
			this.smallerBTN.Name = "smallerBTN";
			this.smallerBTN.Size = new System.Drawing.Size(32, 24);
			this.smallerBTN.TabIndex = 1;
			this.smallerBTN.Text = "<";
			this.smallerBTN.Click += new System.EventHandler(this.smallerBTN_Click);
			// 
			// biggerBTN
			// 
			this.biggerBTN.Location = new System.Drawing.Point(16, 24);
			this.biggerBTN.Name = "biggerBTN";
			this.biggerBTN.Size = new System.Drawing.Size(32, 24);
			this.biggerBTN.TabIndex = 0;
			this.biggerBTN.Text = ">";
			this.biggerBTN.Click += new System.EventHandler(this.biggerBTN_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.fabsBTN);
			this.groupBox4.Controls.Add(this.powBTN);
			this.groupBox4.Controls.Add(this.sqrBTN);
			this.groupBox4.Controls.Add(this.expBTN);
			this.groupBox4.Controls.Add(this.lnBTN);
			this.groupBox4.Controls.Add(this.logBTN);
			this.groupBox4.Controls.Add(this.sqrtBTN);
			this.groupBox4.Location = new System.Drawing.Point(608, 184);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(168, 184);
			this.groupBox4.TabIndex = 4;
			this.groupBox4.TabStop = false;
			this.groupBox4.Tag = "Res=ARITHM_FUNC";
			this.groupBox4.Text = "Functions";
			// 
			// fabsBTN
			// 
			this.fabsBTN.Location = new System.Drawing.Point(16, 144);
			this.fabsBTN.Name = "fabsBTN";
			this.fabsBTN.Size = new System.Drawing.Size(64, 24);
			this.fabsBTN.TabIndex = 10;
			this.fabsBTN.Text = "fabs(x)";
			this.fabsBTN.Click += new System.EventHandler(this.fabsBTN_Click);
			// 
			// powBTN
			// 
			this.powBTN.Location = new System.Drawing.Point(96, 104);
			this.powBTN.Name = "powBTN";
			this.powBTN.Size = new System.Drawing.Size(64, 24);
			this.powBTN.TabIndex = 9;
			this.powBTN.Text = "pow(x;y)";
			this.powBTN.Click += new System.EventHandler(this.powBTN_Click);
			// 
			// sqrBTN
			// 
			this.sqrBTN.Location = new System.Drawing.Point(96, 24);
			this.sqrBTN.Name = "sqrBTN";
			this.sqrBTN.Size = new System.Drawing.Size(64, 24);
			this.sqrBTN.TabIndex = 8;
			this.sqrBTN.Text = "sqr(x)";
			this.sqrBTN.Click += new System.EventHandler(this.sqrBTN_Click);
			// 
			// expBTN
			// 
			this.expBTN.Location = new System.Drawing.Point(16, 104);
			this.expBTN.Name = "expBTN";
			this.expBTN.Size = new System.Drawing.Size(64, 24);
			this.expBTN.TabIndex = 7;
			this.expBTN.Text = "exp(x)";
			this.expBTN.Click += new System.EventHandler(this.expBTN_Click);
			// 
			// lnBTN
			// 
			this.lnBTN.Location = new System.Drawing.Point(96, 64);
			this.lnBTN.Name = "lnBTN";
			this.lnBTN.Size = new System.Drawing.Size(64, 24);
			this.lnBTN.TabIndex = 6;
			this.lnBTN.Text = "ln(x)";
			this.lnBTN.Click += new System.EventHandler(this.lnBTN_Click);
			// 
			// logBTN
			// 
			this.logBTN.Location = new System.Drawing.Point(16, 64);
			this.logBTN.Name = "logBTN";
			this.logBTN.Size = new System.Drawing.Size(64, 24);
			this.logBTN.TabIndex = 5;
			this.logBTN.Text = "log(x)";
			this.logBTN.Click += new System.EventHandler(this.logBTN_Click);
			// 
			// sqrtBTN
			// 
			this.sqrtBTN.Location = new System.Drawing.Point(16, 24);
			this.sqrtBTN.Name = "sqrtBTN";
			this.sqrtBTN.Size = new System.Drawing.Size(64, 24);
			this.sqrtBTN.TabIndex = 4;
			this.sqrtBTN.Text = "sqrt(x)";
			this.sqrtBTN.Click += new System.EventHandler(this.sqrtBTN_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(408, 546);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 40);
			this.btnCancel.TabIndex = 31;
			this.btnCancel.Tag = "Res=BTN_CANCEL";
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnExecute
			// 
			this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExecute.Location = new System.Drawing.Point(256, 546);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(88, 40);
			this.btnExecute.TabIndex = 30;
			this.btnExecute.Tag = "Res=BTN_ACCEPT";
			this.btnExecute.Text = "Übernehmen";
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.thisItemBTN);
			this.groupBox5.Controls.Add(this.insItemBTN);
			this.groupBox5.Location = new System.Drawing.Point(360, 288);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(152, 56);
			this.groupBox5.TabIndex = 32;
			this.groupBox5.TabStop = false;
			this.groupBox5.Tag = "Res=ITEM_SEL";
			this.groupBox5.Text = "Items";
			// 
			// thisItemBTN
			// 
			this.thisItemBTN.Location = new System.Drawing.Point(16, 16);
			this.thisItemBTN.Name = "thisItemBTN";
			this.thisItemBTN.Size = new System.Drawing.Size(40, 32);
			this.thisItemBTN.TabIndex = 7;
			this.thisItemBTN.Text = "#.";
			this.thisItemBTN.Click += new System.EventHandler(this.thisItemBTN_Click);
			// 
			// insItemBTN
			// 
			this.insItemBTN.Location = new System.Drawing.Point(88, 16);
			this.insItemBTN.Name = "insItemBTN";
			this.insItemBTN.Size = new System.Drawing.Size(40, 32);
			this.insItemBTN.TabIndex = 6;
			this.insItemBTN.Text = "....";
			this.insItemBTN.Click += new System.EventHandler(this.insItemBTN_Click);
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.degreeBTN);
			this.groupBox6.Controls.Add(this.radianBTN);
			this.groupBox6.Controls.Add(this.atanBTN);
			this.groupBox6.Controls.Add(this.asinBTN);
			this.groupBox6.Controls.Add(this.tanBTN);
			this.groupBox6.Controls.Add(this.acosBTN);
			this.groupBox6.Controls.Add(this.cosBTN);
			this.groupBox6.Controls.Add(this.sinBTN);
			this.groupBox6.Location = new System.Drawing.Point(608, 384);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(168, 202);
			this.groupBox6.TabIndex = 33;
			this.groupBox6.TabStop = false;
			this.groupBox6.Tag = "Res=TRIGONOM_FUNC";
			this.groupBox6.Text = "Trigonometric-Functions";
			// 
			// degreeBTN
			// 
			this.degreeBTN.Location = new System.Drawing.Point(30, 171);
			this.degreeBTN.Name = "degreeBTN";
			this.degreeBTN.Size = new System.Drawing.Size(110, 24);
			this.degreeBTN.TabIndex = 11;
			this.degreeBTN.Tag = "Res=RADTODEG";
			this.degreeBTN.Text = "Bogenmaß -> Grad";
			this.degreeBTN.Click += new System.EventHandler(this.degreeBTN_Click);
			// 
			// radianBTN
			// 
			this.radianBTN.Location = new System.Drawing.Point(30, 137);
			this.radianBTN.Name = "radianBTN";
			this.radianBTN.Size = new System.Drawing.Size(110, 24);
			this.radianBTN.TabIndex = 10;
			this.radianBTN.Tag = "Res=DEGTORAD";
			this.radianBTN.Text = "Grad -> Bogenmaß";
			this.radianBTN.Click += new System.EventHandler(this.radianBTN_Click);
			// 
			// atanBTN
			// 
			this.atanBTN.Location = new System.Drawing.Point(96, 104);
			this.atanBTN.Name = "atanBTN";
			this.atanBTN.Size = new System.Drawing.Size(64, 24);
			this.atanBTN.TabIndex = 9;
			this.atanBTN.Text = "atan(x)";
			this.atanBTN.Click += new System.EventHandler(this.atanBTN_Click);
			// 
			// asinBTN
			// 
			this.asinBTN.Location = new System.Drawing.Point(96, 24);
			this.asinBTN.Name = "asinBTN";
			this.asinBTN.Size = new System.Drawing.Size(64, 24);
			this.asinBTN.TabIndex = 8;
			this.asinBTN.Text = "asin(x)";
			this.asinBTN.Click += new System.EventHandler(this.asinBTN_Click);
			// 
			// tanBTN
			// 
			this.tanBTN.Location = new System.Drawing.Point(16, 104);
			this.tanBTN.Name = "tanBTN";
			this.tanBTN.Size = new System.Drawing.Size(64, 24);
			this.tanBTN.TabIndex = 7;
			this.tanBTN.Text = "tan(x)";
			this.tanBTN.Click += new System.EventHandler(this.tanBTN_Click);
			// 
			// acosBTN
			// 
			this.acosBTN.Location = new System.Drawing.Point(96, 64);
			this.acosBTN.Name = "acosBTN";
			this.acosBTN.Size = new System.Drawing.Size(64, 24);
			this.acosBTN.TabIndex = 6;
			this.acosBTN.Text = "acos(x)";
			this.acosBTN.Click += new System.EventHandler(this.acosBTN_Click);
			// 
			// cosBTN
			// 
			this.cosBTN.Location = new System.Drawing.Point(16, 64);
			this.cosBTN.Name = "cosBTN";
			this.cosBTN.Size = new System.Drawing.Size(64, 24);
			this.cosBTN.TabIndex = 5;
			this.cosBTN.Text = "cos(x)";
			this.cosBTN.Click += new System.EventHandler(this.cosBTN_Click);
			// 
			// sinBTN
			// 
			this.sinBTN.Location = new System.Drawing.Point(16, 24);
			this.sinBTN.Name = "sinBTN";
			this.sinBTN.Size = new System.Drawing.Size(64, 24);
			this.sinBTN.TabIndex = 4;
			this.sinBTN.Text = "sin(x)";
			this.sinBTN.Click += new System.EventHandler(this.sinBTN_Click);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.gradientBTN);
			this.groupBox7.Controls.Add(this.elapsedCB);
			this.groupBox7.Controls.Add(this.timesCB);
			this.groupBox7.Controls.Add(this.elapsedBTN);
			this.groupBox7.Controls.Add(this.sawBTN);
			this.groupBox7.Controls.Add(this.toggleBTN);
			this.groupBox7.Controls.Add(this.timesBTN);
			this.groupBox7.Location = new System.Drawing.Point(8, 361);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(532, 111);
			this.groupBox7.TabIndex = 34;
			this.groupBox7.TabStop = false;
			this.groupBox7.Tag = "Res=SPECIAL_FUNC";
			this.groupBox7.Text = "Special-Functions";
			// 
			// gradientBTN
			// 
			this.gradientBTN.Location = new System.Drawing.Point(426, 23);
			this.gradientBTN.Name = "gradientBTN";
			this.gradientBTN.Size = new System.Drawing.Size(84, 24);
			this.gradientBTN.TabIndex = 11;
			this.gradientBTN.Tag = "Res=GRADIENT_FUNC";
			this.gradientBTN.Text = "gradient(....)";
			this.gradientBTN.Click += new System.EventHandler(this.gradientBTN_Click);
			// 
			// elapsedCB
			// 
			this.elapsedCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.elapsedCB.FormattingEnabled = true;
			this.elapsedCB.Items.AddRange(new object[] {
            "sum_s = Summe in Sekunden",
            "sum_ms = Summe in Millisekunden",
            "sum_h = Summe in Stunden",
            "act_s",
            "act_ms",
            "act_h"});
			this.elapsedCB.Location = new System.Drawing.Point(96, 65);
			this.elapsedCB.Name = "elapsedCB";
			this.elapsedCB.Size = new System.Drawing.Size(96, 21);
			this.elapsedCB.TabIndex = 10;
			// 
			// timesCB
			// 
			this.timesCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.timesCB.FormattingEnabled = true;
			this.timesCB.Items.AddRange(new object[] {
            "d = Aktueller Tag",
            "m = Aktueller Monat",
            "y = Aktuelles Jahr",
            "h = aktuelle Stunde",
            "min = aktuelle Minute",
            "s = aktuelle Sekunde",
            "ms = aktuelle Millisekunde",
            "ticks = Aktuelles Datum/Zeit in Ticks",
            "total_s = Aktuelles Datum/Zeit in Sekunden",
            "total_ms = Aktuelles Datum/Zeit in Millisekunden"});
			this.timesCB.Location = new System.Drawing.Point(16, 66);
			this.timesCB.Name = "timesCB";
			this.timesCB.Size = new System.Drawing.Size(64, 21);
			this.timesCB.TabIndex = 9;
			// 
			// elapsedBTN
			// 
			this.elapsedBTN.Location = new System.Drawing.Point(96, 24);
			this.elapsedBTN.Name = "elapsedBTN";
			this.elapsedBTN.Size = new System.Drawing.Size(96, 24);
			this.elapsedBTN.TabIndex = 8;
			this.elapsedBTN.Tag = "Res=ELAPSED_FUNC";
			this.elapsedBTN.Text = "elapsedtime(....)";
			this.elapsedBTN.Click += new System.EventHandler(this.elapsedBTN_Click);
			// 
			// sawBTN
			// 
			this.sawBTN.Location = new System.Drawing.Point(309, 24);
			this.sawBTN.Name = "sawBTN";
			this.sawBTN.Size = new System.Drawing.Size(99, 24);
			this.sawBTN.TabIndex = 6;
			this.sawBTN.Tag = "Res=SAW_FUNC";
			this.sawBTN.Text = "sawtooth(n;Max)";
			this.sawBTN.Click += new System.EventHandler(this.sawBTN_Click);
			// 
			// toggleBTN
			// 
			this.toggleBTN.Location = new System.Drawing.Point(207, 24);
			this.toggleBTN.Name = "toggleBTN";
			this.toggleBTN.Size = new System.Drawing.Size(91, 24);
			this.toggleBTN.TabIndex = 5;
			this.toggleBTN.Tag = "Res=TOGGLE_FUNC";
			this.toggleBTN.Text = "toggle(Min;Max)";
			this.toggleBTN.Click += new System.EventHandler(this.toggleBTN_Click);
			// 
			// timesBTN
			// 
			this.timesBTN.Location = new System.Drawing.Point(16, 24);
			this.timesBTN.Name = "timesBTN";
			this.timesBTN.Size = new System.Drawing.Size(64, 24);
			this.timesBTN.TabIndex = 4;
			this.timesBTN.Tag = "Res=TIMES_FUNC";
			this.timesBTN.Text = "times(...)";
			this.timesBTN.Click += new System.EventHandler(this.timesBTN_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			this.toolTip1.ShowAlways = true;
			// 
			// FormelEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 598);
			this.Controls.Add(this.groupBox7);
			this.Controls.Add(this.groupBox6);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnExecute);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.formelTextBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormelEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=FORMULAR_CAP";
			this.Text = "FormelEditor";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		
        /// <summary>
        /// Entries in index order: day, month, year, hour, minute, second, millisecond, total
        /// seconds, total milliseconds, ticks. GetTimeMode maps the same indices 0 to 9, so
        /// reordering here breaks the inserted mode. Index 5 preselects seconds.
        /// </summary>
        void MakeTimeCombobox()
        {
            timesCB.Items.Clear();
            timesCB.Items.Add(res.GetString("TIMES_D"));
            timesCB.Items.Add(res.GetString("TIMES_M"));
            timesCB.Items.Add(res.GetString("TIMES_Y"));
            timesCB.Items.Add(res.GetString("TIMES_H"));
            timesCB.Items.Add(res.GetString("TIMES_MIN"));
            timesCB.Items.Add(res.GetString("TIMES_S"));
            timesCB.Items.Add(res.GetString("TIMES_MS"));
            timesCB.Items.Add(res.GetString("TIMES_TOTAL_S"));
            timesCB.Items.Add(res.GetString("TIMES_TOTAL_MS"));
            timesCB.Items.Add(res.GetString("TIMES_TICKS"));
            timesCB.SelectedIndex = 5;
        }
        /// <summary>
        /// Index order: sum seconds, sum hours, sum milliseconds, then the actual seconds, hours
        /// and milliseconds. This order differs from the designer list and matches GetElapsedMode.
        /// Index 0 is preselected.
        /// </summary>
        void MakeElapsedTimeCombobox()
        {
            elapsedCB.Items.Clear();
            elapsedCB.Items.Add(res.GetString("ELAPSED_SUM_S"));
            elapsedCB.Items.Add(res.GetString("ELAPSED_SUM_H"));
            elapsedCB.Items.Add(res.GetString("ELAPSED_SUM_MS"));
            elapsedCB.Items.Add(res.GetString("ELAPSED_ACT_S"));
            elapsedCB.Items.Add(res.GetString("ELAPSED_ACT_H"));
            elapsedCB.Items.Add(res.GetString("ELAPSED_ACT_MS"));
            elapsedCB.SelectedIndex = 0;		
		}

		private void plusBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("+");
		}

		private void minusBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("-");
			
		}

		private void multBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("*");		
		}

		private void divBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("/");	
		}

		/// <summary>
		/// The button is labelled MOD, but the formula syntax uses "%".
		/// </summary>
		private void moduloBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("%");
		}

		/// <summary>
		/// The button text "&amp;&amp;&amp;&amp;" displays as "&amp;&amp;", because WinForms treats
		/// a single &amp; as a mnemonic marker; the inserted text is the plain operator.
		/// </summary>
		private void condAndBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("&&");
		}

		private void condOrBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("||");
		}

		private void binaryAndBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("&");
		}

		private void binaryOrBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("|");
		}

		/// <summary>
		/// EXOR is written as "^" in the formula.
		/// </summary>
		private void exorBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("^");
		}

		private void biggerBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText(">");
		}

		private void biggerequalBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText(">=");
		}

		private void smallerBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("<");	
		}

		private void smallerequalBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("<=");
		}

		/// <summary>
		/// Inequality is written as "&lt;&gt;", not "!=".
		/// </summary>
		private void ungleichBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("<>");
		
		}

		private void equalBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("=");
		}

		/// <summary>
		/// Function templates use "#." as their argument, the same token thisItemBTN_Click inserts,
		/// so the user edits the argument afterwards if needed.
		/// </summary>
		private void sqrtBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("sqrt(#.)");
		}

		private void logBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("log(#.)");
		}

		private void lnBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("ln(#.)");
		}

		private void expBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("exp(#.)");
		}

		private void sqrBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("sqr(#.)");
		}

		private void powBTN_Click(object sender, System.EventArgs e)
		{
			// Arguments are separated by ";", and the exponent defaults to 2.
			AddToFormelText("pow(#.;2)");
		}

		private void fabsBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("fabs(#.)");
		}

		private void thisItemBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("#.");		
		}

		private void formelTextBox_CursorChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Opens the item picker on m_dt. An item is inserted only when the picker returns OK, a
		/// name and a pid above zero; for example, pid 17 inserts "#PID17". Otherwise nothing
		/// changes.
		/// </summary>
		private void insItemBTN_Click(object sender, System.EventArgs e)
		{
			// SelectItemForm öffnen
			string szSelItemName = null;
			int pid = -1;
            SelectItemAndPid form = new SelectItemAndPid(m_dt, 3, m_CultureString);
			if (form.ShowDialog(ref szSelItemName, ref pid) == DialogResult.OK)
			{
				if (szSelItemName != null && pid > 0)
					AddToFormelText("#PID" + pid.ToString());
			}
		}

		/// <summary>
		/// fügt string in textbox in aktueller Cursor-Position ein
		/// </summary>
		/// <param name="szText"></param>
		private void AddToFormelText(string szText)
		{
			// Null or whitespace-only tokens are ignored, so the text and the caret stay as they
			// are.
			if (szText == null || szText.Trim() == "")
				return;
			// A non-empty selection is replaced by the token, which also places the caret after
			// it.
			if (this.formelTextBox.SelectedText != null && this.formelTextBox.SelectedText != "")
				this.formelTextBox.SelectedText = szText;
			else
			{
				// Assigning Text moves the caret, so the old start is saved and the caret is put
				// back after the insert. For example, "a+b" with the caret at 1 and "*" inserted
				// gives "a*+b" with the caret at 2.
				if (this.formelTextBox.SelectionStart < this.formelTextBox.Text.Length)
				{
                    int iOldStart = this.formelTextBox.SelectionStart;
					this.formelTextBox.Text = this.formelTextBox.Text.Insert(this.formelTextBox.SelectionStart, szText);
					this.formelTextBox.SelectionLength = 0;
                    this.formelTextBox.SelectionStart = iOldStart + szText.Length;
				}
				else
					this.formelTextBox.AppendText(szText);

			}
			// Focus returns to the box so the user can keep typing after a button click.
			this.formelTextBox.Focus();
		}

		private void formelTextBox_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// btnExecute has DialogResult.OK, so a click would close the form by itself; this handler
		/// sets None on error to keep the dialog open. The parser sees the trimmed text and reports
		/// an error position through sErrorPos.
		/// </summary>
		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			string szFormel = this.formelTextBox.Text.Trim();
			
			short sErrorPos = 0;
			
			FormelParser parser = new FormelParser();
            ulong ulFParserError = parser.CheckFormularExpression(szFormel, ref sErrorPos, m_dt);
			// Erst Validator Prüfung durchlaufen lassen	
            if (ulFParserError == ERR_OK)
            {
                // Keine Validation Fehler -> Übernehmen + Dialog schließen
                m_szFormel = this.formelTextBox.Text.Trim();
                this.DialogResult = DialogResult.OK;

            }
            else
            {
                // This resets the DialogResult that the button assigns, which cancels the close.
                DialogResult = DialogResult.None;
                // Fehlermeldung anzeigen
                string szMsg;
                switch (ulFParserError)
                {
                    case ERR_DIV_BY_ZERO:
                        szMsg = res.GetString("MSG_BYZERO");
                        break;
                    case ERR_EXCEPTION:
                        szMsg = res.GetString("MSG_FORMULAREXEPTION");
                        break;
                    case ERR_INVALID_RANGE:
                        szMsg = res.GetString("MSG_INVALIDRANGE");
                        break;
                    case ERR_IS_ERROR_ITEM:
                        szMsg = res.GetString("MSG_ISINERROR");
                        break;
                    case ERR_NEGATIVE:
                        szMsg = res.GetString("MSG_NEGATIVEVALUE");
                        break;
                    case ERR_NO_CLOSING:
                        szMsg = res.GetString("MSG_NOCLOSING");
                        break;
                    case ERR_NO_OPENING:
                        szMsg = res.GetString("MSG_NOOPEN");
                        break;
                    case ERR_INVALID_CHAR:
                        szMsg = res.GetString("MSG_INVALIDCHAR");
                        break;
                    case ERR_OVERFLOW:
                        szMsg = res.GetString("MSG_OVERFLOW");
                        break;
                    case ERR_TWO_POINTS:
                        szMsg = res.GetString("MSG_TWODECIMALPOINTS");
                        break;
                    case ERR_UNEXPECTED_CHAR:
                        szMsg = res.GetString("MSG_UNEXPECTEDCHAR");
                        break;
                    case ERR_UNKNOWN_ITEM://unbekannter identifier
                        szMsg = res.GetString("MSG_UNKNOWNITEM");
                        break;

                    default: szMsg = res.GetString("MSG_FORMULARERROR");
                        break;

                }
                MessageBox.Show(szMsg, res.GetString("FORMULARERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Cursor auf Fehlerposition setzen

                if (sErrorPos > 0)
                {
                    // Only positions above zero are marked; the one-character selection highlights
                    // the spot the parser reported.
                    formelTextBox.SelectionStart = sErrorPos;
                    formelTextBox.SelectionLength = 1;
                }

                formelTextBox.Focus();
            }

		}

		private void sinBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("sin(#.)");
		}

		private void asinBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("asin(#.)");
		}

		private void cosBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("cos(#.)");
		}

		private void acosBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("acos(#.)");
		}

		private void tanBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("tan(#.)");
		}

		private void atanBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("atan(#.)");
		}

		/// <summary>
		/// The combo selection picks the mode; for example, index 5 inserts "times(s)".
		/// </summary>
		private void timesBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("times("+ GetTimeMode() + ")");				
		}

        private void elapsedBTN_Click(object sender, System.EventArgs e)
		{
			// The closing parenthesis comes from GetElapsedMode; for example, index 0 inserts
			// "elapsedtime(sum_s;#PID)".
			AddToFormelText("elapsedtime("+ GetElapsedMode());
		}

		private void toggleBTN_Click(object sender, System.EventArgs e)
		{
			// The template starts with a minimum of 0 and a maximum of 1.
			AddToFormelText("toggle(0;1)");
		}

		private void sawBTN_Click(object sender, System.EventArgs e)
		{
			// The template starts with n = 1 and a maximum of 100.
			AddToFormelText("sawtooth(1;100)");
		}

		private void degreeBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("degree(#.)");
		
		}

		private void radianBTN_Click(object sender, System.EventArgs e)
		{
			AddToFormelText("radian(#.)");
		}

		/// <summary>
		/// A selected index of -1 or any index outside 0 to 9 falls back to seconds.
		/// </summary>
		private string GetTimeMode()
		{
			switch(timesCB.SelectedIndex)
			{
				case 0:
					return "d";
				case 1:
					return "m";
				case 2:
					return "y";
				case 3:
					return "h";
				case 4:
					return "min";
				case 5:
					return "s";
				case 6:
					return "ms";
				case 7:
					return "total_s";
				case 8:
					return "total_ms";
				case 9:
					return "ticks";
				default:
					return "s";
			}
		}

        /// <summary>
        /// The sum modes carry a second ";#PID" argument, and the actual modes take none; every
        /// return value includes the closing parenthesis. Unknown indices fall back to
        /// "sum_s;#PID)".
        /// </summary>
        private string GetElapsedMode()
        {
            switch (elapsedCB.SelectedIndex)
			{
				case 0:
					return "sum_s;#PID)";
				case 1:
					return "sum_h;#PID)";
				case 2:
					return "sum_ms;#PID)";
				case 3:
					return "act_s)";
				case 4:
					return "act_h)";
				case 5:
					return "act_ms)";
				default:
					return "sum_s;#PID)";
			}
		}

		private void gradientBTN_Click(object sender, System.EventArgs e)
		{
			// This inserts a bare "#PID" with no number, unlike insItemBTN_Click, which appends
			// the chosen pid.
			AddToFormelText("gradient(#PID)");
		}

		/// <summary>
		/// Runs on every mouse move, so the tooltip follows edits without a separate trigger.
		/// </summary>
		private void formelTextBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            #region das mit den Tooltips
			try
			{
				string szHelp = "";
				// Hilfetext aus Formel erzeugen (ersetze Pids gegen Item-Namen) und in Tooltip anzeigen
				if (!String.IsNullOrEmpty(formelTextBox.Text))
				{
					// An empty box leaves szHelp empty, which clears the tooltip.
					szHelp = TordeVel.CHECKUTIL.ReplacePIDsByItemID(formelTextBox.Text, m_dt, res, m_cnfData, m_CultureString);
				}
				// SetToolTip is called only when the text differs, so an unchanged tooltip is not
				// reset on each move; any exception is swallowed and the previous tooltip stays.
				if (szHelp != toolTip1.GetToolTip(formelTextBox))
				{
					toolTip1.SetToolTip(formelTextBox, szHelp);
				}

			}
			catch
			{
			}
            #endregion
		}
	}
}
