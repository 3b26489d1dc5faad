/*
 * Modal form for editing a formula text. A caller passes the current formula through
 * ShowDialog(ref string) and gets the accepted text back. Buttons append function templates
 * holding "#PID???" placeholders, and the item button writes a picked PID into the first
 * placeholder or appends it. On accept, CheckFormularExpression turns each "#PID<number>" into the
 * quoted item name from the data table and hands the result to a parser; a failure keeps the form
 * open and shows a localized message. Moving the mouse over the text box shows a tooltip built by
 * CHECKUTIL.ReplacePIDsByItemID.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;

using TordeVel;

namespace GardeRen
{
	public class FunctionEditor : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TextBox formelTextBox;
        private System.Windows.Forms.GroupBox groupBox4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExecute;
        /// <summary>
        /// Item table that needs PID and Itemname columns; it is used for PID lookups, the
        /// selection dialog and the tooltip.
        /// </summary>
        private System.Data.DataTable m_dt;
        private System.Windows.Forms.Button WriteValueBTN;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button insItemBTN;
        /// <summary>
        /// Formula handed back by ShowDialog(ref); btnExecute_Click sets it only when the check
        /// passes.
        /// </summary>
        string m_szFormel = "";
        private string m_CultureString = "de";
        private System.Windows.Forms.HelpProvider helpProvider1;
        private CONFIG m_cnfData;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button swLimits2Btn;
        private System.Windows.Forms.Button swLimitsBtn;
        /// <summary>
        /// Stays null if its creation in the constructor throws.
        /// </summary>
        private PELRAVELResources res;
        private System.Windows.Forms.Button UseGoodOf2Btn;

		public FunctionEditor(DataTable dt, string CultureString, CONFIG cnfData)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// InitializeComponent must run first, because helpProvider1 and the controls whose
			// texts get localized are created there.
			m_dt=dt;
            m_CultureString = CultureString;
            m_cnfData = cnfData;
            // Any exception during help or resource setup is swallowed, so the form still opens,
            // and the cursor is reset after the try block either way.
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);
                res = new PELRAVELResources(m_CultureString);
                res.ChangeTextInForm(this);
            }
            catch
            {
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}




        /// <summary>
        /// The ref parameter is always written back: on OK it holds the checked, trimmed text, and
        /// otherwise it holds the value passed in, so callers should check the result first.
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
            DialogResult dlgResult = this.ShowDialog();
            szFormel = m_szFormel;
            return dlgResult;
        }




		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.formelTextBox = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.swLimits2Btn = new System.Windows.Forms.Button();
            this.swLimitsBtn = new System.Windows.Forms.Button();
            this.WriteValueBTN = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExecute = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.insItemBTN = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.UseGoodOf2Btn = new System.Windows.Forms.Button();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // formelTextBox
            // 
            this.formelTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.formelTextBox.Location = new System.Drawing.Point(10, 18);
            this.formelTextBox.MaxLength = 255;
            this.formelTextBox.Multiline = true;
            this.formelTextBox.Name = "formelTextBox";
            this.formelTextBox.Size = new System.Drawing.Size(921, 120);
            this.formelTextBox.TabIndex = 0;
            this.formelTextBox.CursorChanged += new System.EventHandler(this.formelTextBox_CursorChanged);
            this.formelTextBox.TextChanged += new System.EventHandler(this.formelTextBox_TextChanged);
            this.formelTextBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.formelTextBox_MouseMove);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.UseGoodOf2Btn);
            this.groupBox4.Controls.Add(this.swLimits2Btn);
            this.groupBox4.Controls.Add(this.swLimitsBtn);
            this.groupBox4.Controls.Add(this.WriteValueBTN);
            this.groupBox4.Location = new System.Drawing.Point(10, 166);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(458, 163);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Tag = "Res=MSIFUNC";
            this.groupBox4.Text = "PELRAVEL - Functions";
            // 
            // swLimits2Btn
            // 
            this.swLimits2Btn.Location = new System.Drawing.Point(307, 41);
            this.swLimits2Btn.Name = "swLimits2Btn";
            this.swLimits2Btn.Size = new System.Drawing.Size(115, 37);
            this.swLimits2Btn.TabIndex = 6;
            this.swLimits2Btn.Text = "DynamicLimits2";
            this.swLimits2Btn.Click += new System.EventHandler(this.swLimits2Btn_Click);
            // 
            // swLimitsBtn
            // 
            this.swLimitsBtn.Location = new System.Drawing.Point(173, 41);
            this.swLimitsBtn.Name = "swLimitsBtn";
            this.swLimitsBtn.Size = new System.Drawing.Size(115, 37);
            this.swLimitsBtn.TabIndex = 5;
            this.swLimitsBtn.Text = "DynamicLimits1";
            this.swLimitsBtn.Click += new System.EventHandler(this.swLimitsBtn_Click);
            // 
            // WriteValueBTN
            // 
            this.WriteValueBTN.Location = new System.Drawing.Point(29, 41);
            this.WriteValueBTN.Name = "WriteValueBTN";
            this.WriteValueBTN.Size = new System.Drawing.Size(115, 37);
            this.WriteValueBTN.TabIndex = 4;
            this.WriteValueBTN.Text = "WriteValue";
            this.WriteValueBTN.Click += new System.EventHandler(this.WriteValueBTN_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(518, 373);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(106, 46);
            this.btnCancel.TabIndex = 31;
            this.btnCancel.Tag = "Res=BTN_CANCEL";
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnExecute
            // 
            this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExecute.Location = new System.Drawing.Point(326, 373);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(106, 46);
            this.btnExecute.TabIndex = 30;
            this.btnExecute.Tag = "Res=BTN_ACCEPT";
            this.btnExecute.Text = "Übernehmen";
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.insItemBTN);
            this.groupBox5.Location = new System.Drawing.Point(643, 175);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(182, 65);
            this.groupBox5.TabIndex = 33;
            this.groupBox5.TabStop = false;
            this.groupBox5.Tag = "Res=ITEM_SEL";
            this.groupBox5.Text = "Items";
            // 
            // insItemBTN
            // 
            this.insItemBTN.Location = new System.Drawing.Point(67, 18);
            this.insItemBTN.Name = "insItemBTN";
            this.insItemBTN.Size = new System.Drawing.Size(48, 37);
            this.insItemBTN.TabIndex = 6;
            this.insItemBTN.Text = "....";
            this.insItemBTN.Click += new System.EventHandler(this.insItemBTN_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            // 
            // UseGoodOf2Btn
            // 
            this.UseGoodOf2Btn.Location = new System.Drawing.Point(29, 104);
            this.UseGoodOf2Btn.Name = "UseGoodOf2Btn";
            this.UseGoodOf2Btn.Size = new System.Drawing.Size(115, 37);
            this.UseGoodOf2Btn.TabIndex = 7;
            this.UseGoodOf2Btn.Text = "1Of2";
            this.UseGoodOf2Btn.Click += new System.EventHandler(this.UseGoodOf2Btn_Click);
            // 
            // FunctionEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1012, 466);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.formelTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FunctionEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=FUNCEDITOR_CAP";
            this.Text = "FunctionEditor";
            this.groupBox4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        private void formelTextBox_CursorChanged(object sender, System.EventArgs e)
        {
        
        }

        private void insItemBTN_Click(object sender, System.EventArgs e)
        {
            string szItemID = null;
            int nItemPID=-1;
            SelectItemAndPid itemSelect;
            // The selection dialog gets mode 2 when "WriteValue(" appears anywhere in the text,
            // and mode 3 otherwise.
            if (formelTextBox.Text.IndexOf("WriteValue(") != -1)
            {
                itemSelect = new SelectItemAndPid(m_dt, 2, m_CultureString);
            }
            else
            {
                itemSelect = new SelectItemAndPid(m_dt, 3, m_CultureString);
            }
            if (itemSelect.ShowDialog(ref szItemID, ref nItemPID) == DialogResult.OK)
            {
                // nItemPID starts at -1, so an OK with no item or no positive PID leaves the text
                // unchanged.
                if (szItemID != null && nItemPID > 0)
                {
                    int posIndex = formelTextBox.Text.IndexOf("#PID???");
                    if (posIndex != -1)
                    {
                        // The search for the closing ';' starts after the seven characters of
                        // "#PID???". Only this first placeholder is replaced, and the text after
                        // it is kept. If no ';' follows, the pick changes nothing.
                        int endIndex = formelTextBox.Text.IndexOf(";", posIndex + 7);
                        if(endIndex != -1 && endIndex > posIndex)
                        {
                            // Example: "WriteValue(#PID???;true;true)" with PID 42 becomes
                            // "WriteValue(#PID42;true;true)".
                            formelTextBox.Text = formelTextBox.Text.Remove(posIndex, 7).Insert(posIndex, "#PID" + nItemPID.ToString());
                            return;
                        }
                    }
                    else
                        AddToFormelText("#PID" + nItemPID.ToString());
                }
            }
        }


        private void AddToFormelText(string szText)
        {
            formelTextBox.Text = formelTextBox.Text + szText;
        }

        private void formelTextBox_TextChanged(object sender, System.EventArgs e)
        {
         
        }

        private void btnExecute_Click(object sender, System.EventArgs e)
        {
            string szFormel = formelTextBox.Text.Trim();
            short errorPos = 0;
            // An empty or blank formula yields code 0 and is accepted.
            ulong errorCode = CheckFormularExpression(szFormel, ref errorPos);

            if (errorCode == 0)
            {
                m_szFormel = formelTextBox.Text.Trim();
                DialogResult = DialogResult.OK;
            }
            else
            {
                // btnExecute has DialogResult OK, which WinForms assigns to the form before the
                // Click handler runs; setting None here keeps the form open for correction.
                DialogResult = DialogResult.None;
                string szErrMsg = null;
                // Codes not listed below fall to a generic formula-error message.
                switch ((ENUM_PELRAVEL_FUNCTION_ERRORS)errorCode)
                {
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.UNKNOWN_ERROR:
                        szErrMsg = res.GetString("MSG_FORMULAREXEPTION");
                        break;
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.MISSING_CLOSING_BRACKET:
                        szErrMsg = res.GetString("MSG_NOCLOSING");
                        break;
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.MISSING_OPENING_BRACKET:
                        szErrMsg = res.GetString("MSG_NOOPEN");
                        break;
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.INVALID_CHARACTER:
                        szErrMsg = res.GetString("MSG_INVALIDCHAR");
                        break;
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.UNEXPECTED_CHARACTER:
                        szErrMsg = res.GetString("MSG_UNEXPECTEDCHAR");
                        break;
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.UNKNOWN_ITEM:
                        szErrMsg = res.GetString("MSG_UNKNOWNITEM");
                        break;
                    case ENUM_PELRAVEL_FUNCTION_ERRORS.SYNTAX_ERROR:
                        szErrMsg = res.GetString("MSG_SYNTAXERROR");
                        break;
                    default:
                        szErrMsg = res.GetString("MSG_FORMULARERROR");
                        break;
                }
                MessageBox.Show(szErrMsg, res.GetString("FORMULARERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Only an unknown item sets a position, so a syntax error leaves the selection as
                // it is and only moves the focus.
                if (errorPos > 0)
                {
                    formelTextBox.SelectionStart = errorPos;
                    formelTextBox.SelectionLength = 1;
                }
                formelTextBox.Focus();
            }
 
        }

        private void WriteValueBTN_Click(object sender, System.EventArgs e)
        {
            // Templates are appended to the end of the text, and the item button fills their
            // placeholders one pick at a time, the first one first.
            AddToFormelText("WriteValue(#PID???;true;true)");
        }

       /// <summary>
       /// Überprüfung des Strings mittels PELRAVELFunction.ParseExpression(), dabei werden die PID's vor der 
       /// Prüfung in ItemNamen umgewandelt, welche in den Hochkommas stehen.
       /// </summary>
        private ulong CheckFormularExpression(string szExpr, ref short nPos)
        {
            // Returns 0 or an ENUM_PELRAVEL_FUNCTION_ERRORS code, and nPos is set only for an
            // unknown PID.
            ulong uiErrorCode = 0;
            nPos = 0;
            if (szExpr == null || szExpr.Trim() == "")
            {
                return uiErrorCode;
            }
            string szTmpExpr;
            try
            {
                szTmpExpr = szExpr;
                int PIDIdx = szExpr.IndexOf("#PID");
                string szVal = null;
                DataRow foundRow;
                DataRow[] foundRows;
                string szWhere;
                string ItemName;

                // Each pass reads the digits after "#PID" and replaces "#PID<digits>" with
                // "#'<Itemname>'" from the first row with that PID. Example:
                // "WriteValue(#PID42;true;true)" with item "Tank1" becomes
                // "WriteValue(#'Tank1';true;true)". A "#PID" without a following digit, such as
                // "#PID???", ends the loop, and any later references stay as written for the
                // parser.
                while (PIDIdx != -1)
                {
                    szTmpExpr = szTmpExpr.Substring(PIDIdx + 4);
                    szVal = ExtractNumber(szTmpExpr);
                    if (szVal != null)
                    {
                        szWhere = "PID = " + szVal;
                        szTmpExpr = szTmpExpr.Substring(szVal.Length);
                        // The filter holds only digits taken by ExtractNumber, so it is a numeric
                        // comparison on the PID column.
                        foundRows = m_dt.Select(szWhere);
                        if (foundRows.Length > 0)
                        {
                            foundRow = foundRows[0];
                            ItemName = Convert.ToString(foundRow["Itemname"]);
                            szExpr = szExpr.Remove(PIDIdx, 4 + szVal.Length).Insert(PIDIdx, "#'" + ItemName + "'");
                        }
                        else
                        {
                            uiErrorCode = (ulong)ENUM_PELRAVEL_FUNCTION_ERRORS.UNKNOWN_ITEM;
                            nPos = (short)PIDIdx;
                            return uiErrorCode;
                        }
                        PIDIdx = szExpr.IndexOf("#PID");
                        // The search restarts on the rewritten expression, and szTmpExpr is reset
                        // to it so that PIDIdx indexes both strings alike.
                        szTmpExpr = szExpr;
                    }
                    else
                        break;
                }

                uiErrorCode = 0;
                SytaLin.PELRAVELFunction ExpressionChecker = new SytaLin.PELRAVELFunction(null);
                object parsedFunc = null;
                // ParseExpression reports success only through parsedFunc, and a null result
                // counts as a syntax error at position 0.
                ExpressionChecker.ParseExpression(szExpr, ref parsedFunc);
                if (parsedFunc == null)
                {
                    if (uiErrorCode == 0)
                    {
                        uiErrorCode = (ulong)ENUM_PELRAVEL_FUNCTION_ERRORS.SYNTAX_ERROR;
                    }
                    nPos = 0;
                }
            }
            catch (Exception exc)
            {
                // An exception from the lookup or the parser is shown as is and reported as
                // UNKNOWN_ERROR.
                MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (ulong)ENUM_PELRAVEL_FUNCTION_ERRORS.UNKNOWN_ERROR;
            }

            return uiErrorCode;
        }

       /// <summary>
       /// Extrahieren der Zahlen aus einem String, wird auch bei der Überprüfung der eingegebenen Funktion verwendet, 
       /// um die PID in den Itemname zu überführen
       /// </summary>
       /// <returns>die extrahierte Zahl als String</returns>
        private string  ExtractNumber(string szValStr)
        {
            // Collects the run of digits at the start and stops at the first other character:
            // "42;true" gives "42", while "???" gives null.
            string szNumber = null;
            for (int i=0; i < szValStr.Length; i++)
            {
                if (Char.IsNumber(szValStr, i)==true)
                {
                    szNumber += szValStr.Substring(i, 1);
                }
                else
                {
                    i = szValStr.Length;
                }
            }
            return szNumber;
        }

        private void formelTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Runs on every mouse move; the tooltip is replaced only when the rebuilt text
                // differs, an empty box gives an empty tooltip, and exceptions are ignored.
                string newToolTip = "";
                if (!String.IsNullOrEmpty(formelTextBox.Text))
                    newToolTip = CHECKUTIL.ReplacePIDsByItemID(formelTextBox.Text, m_dt, res, m_cnfData, m_CultureString);
                if (newToolTip != toolTip1.GetToolTip(formelTextBox))
                    toolTip1.SetToolTip(formelTextBox, newToolTip);
            }
            catch { }
       }



        private void swLimitsBtn_Click(object sender, System.EventArgs e)
        {
            AddToFormelText("DynamicLimits1(#PID??? + 10;#PID??? - 10)");
        }

        private void swLimits2Btn_Click(object sender, System.EventArgs e)
        {
            AddToFormelText("DynamicLimits2(#PID??? + 20;#PID??? + 10;#PID??? - 10;#PID??? - 20)");
        }

        private void UseGoodOf2Btn_Click(object sender, System.EventArgs e)
        {
            AddToFormelText("1Of2(#PID???;#PID???;0)");
        }
	}
}
