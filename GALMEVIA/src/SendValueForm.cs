/*
 * Shows a modal dialog in which the user enters one new numeric or Boolean value, which is handed
 * back converted to the requested type. ShowDialog picks the input control from inputMode: 2
 * builds a NumericUpDown, 1 builds a drop-down list from Label[value] entries and falls back to
 * text entry when none parse, and 0 uses text entry, or a check box for Boolean. GetMask must run
 * before text entry starts, because it sets the MinVal and MaxVal limits that
 * NewValueMTB_TextChanged and CheckNewValueTB test against. OK starts disabled and only the change
 * handlers enable it; after OK a password dialog may still be required.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TordeVel;


namespace GALMEVIA
{
	//---------------------------------------------------------------------------------
	internal class SendValueForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.MaskedTextBox NewValueMTB;
		private System.Windows.Forms.Label LblNewValue;
		private System.Windows.Forms.CheckBox NewValueCHKBOX;
		private System.Windows.Forms.Label lblRange;
		private PELRAVELResources m_Res;
		/// <summary>
		/// Read after OK: a non-zero CnfConfig.SendVal makes the user and password dialog required,
		/// and CnfData is passed to that dialog.
		/// </summary>
		private MSICONFIGSTRUCT m_ConfigData;
		/// <summary>
		/// Lower and upper limits for text entry. GetMask sets them and the text handlers read
		/// them; until GetMask runs they keep 0 and 100.
		/// </summary>
		private double MinVal;
		private double MaxVal = 100.0;
		/// <summary>
		/// Target type, kept so the text handlers can parse with UTILS.ParseData outside
		/// ShowDialog.
		/// </summary>
		private System.Type m_DataType;
		/// <summary>
		/// Decimal digits CheckNewValueTB lets through. It is copied from the NoDecimals that
		/// GetMask returns, which is 0 for every integer type.
		/// </summary>
		private short m_NoDecimals;
		/// <summary>
		/// Values parallel to the combo box items, so the selected index picks the value that is
		/// returned.
		/// </summary>
		private object[] m_ComboData;
		/// <summary>
		/// Culture name handed to UserAndPasswordForm.
		/// </summary>
		private string m_CultureString = "de";
		private TextBox NewValueTB;
		/// <summary>
		/// User name recorded after OK: the name from the password dialog, or else the
		/// szUseThisUserName given to ShowDialog.
		/// </summary>
		public string m_Username = "..........";


		//---------------------------------------------------------------------------------
		internal SendValueForm(MSICONFIGSTRUCT ConfigData,PELRAVELResources Res, string szCultureString)
		{			

			InitializeComponent();

			m_CultureString = szCultureString;

			m_Res = Res;
			m_ConfigData = ConfigData;

			// Runs after InitializeComponent so the controls, whose Tag values hold Res= keys,
			// already exist when the form is handed over.
			Res.ChangeTextInForm(this);
		}

		//---------------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//---------------------------------------------------------------------------------
		internal DialogResult ShowDialog(ref object NewValue,Type DataType,object LowVal, object HighVal, short NoDecimals, string szTitle, short inputMode, string szOptionData, bool bNoPasswordDialog, string szUseThisUserName)
		{
			// Any exception while setting up, showing or converting ends in DialogResult.Cancel.
			// Apart from the null replacement made by CheckValue, NewValue is reassigned only on
			// the OK path.
			try
			{
				if (szTitle != null && szTitle.Length > 0)
					this.Text = szTitle;

				// An empty name becomes dashes, which are recorded as m_Username after OK when no
				// password dialog runs.
				if (szUseThisUserName==null||szUseThisUserName.Length==0)
					szUseThisUserName = "--------";

				NumericUpDown num    = null;
				ComboBox      combo  = null;

				m_DataType = DataType;

				// A null NewValue becomes the type's MinValue, not zero. Because the parameter is
				// by ref, the caller sees this even when the dialog is cancelled; e.g. a null
				// Int32 comes back as -2147483648.
				CheckValue(DataType,ref NewValue);

				if (inputMode == 2) 
				{
					CheckLowAndHighValue(DataType, ref LowVal, ref HighVal);

					num = new NumericUpDown();

					// Bounds outside decimal's range are cut to decimal.MinValue or MaxValue. For
					// example, a Double with no LowVal gets Double.MinValue, about -1.8e308, which
					// lies below decimal.MinValue, about -7.9e28, so Minimum becomes
					// decimal.MinValue instead of overflowing in Convert.ToDecimal.
					num.Minimum = Convert.ToDouble(LowVal) < (double)decimal.MinValue ? decimal.MinValue : Convert.ToDecimal(LowVal);
					num.Maximum = Convert.ToDouble(HighVal) > (double)decimal.MaxValue ? decimal.MaxValue : Convert.ToDecimal(HighVal);

					int NoDec = NoDecimals;
					
				
					// In this mode the option string gives the step size. NoDec goes in by ref as
					// the given decimal count, and whatever UTILS.ParseData leaves in it sets the
					// shown decimal places.
					num.Increment =(Decimal) UTILS.ParseData(szOptionData, DataType, ref NoDec);
					num.DecimalPlaces = NoDec;

					num.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;				
					
					decimal initVal = (decimal)Opc.Convert.ChangeType(NewValue, num.Value.GetType());
					// NumericUpDown rejects a Value outside Minimum..Maximum, so the start value
					// is clamped first; e.g. a null Int32 turned into Int32.MinValue starts at 0
					// when LowVal is 0.
					num.Value = Math.Min(num.Maximum, Math.Max(num.Minimum, initVal));
						
					// The handler is attached only after the start value is set, so initialising
					// does not enable OK; the user must change the value first.
					num.ValueChanged +=new EventHandler(num_ValueChanged);

					NewValueMTB.Visible = false;
					NewValueTB.Visible = false;
					LblNewValue.Visible = true;

					lblRange.Text = "( "+LowVal.ToString()+" .... "+HighVal.ToString()+" )";
					lblRange.Visible = true;

					NewValueCHKBOX.Visible = false;


					// The spin box takes the place of NewValueTB, which is hidden above.
					num.Left = NewValueTB.Left;
					num.Top = NewValueTB.Top;
					num.Visible =true;
					this.Controls.Add(num);
				}
				else if (inputMode == 1)
				{
					string[] comboItems = null;
					int selIndex=0;
					m_ComboData = null;
					CheckLowAndHighValue(DataType, ref LowVal, ref HighVal);

					// A drop-down list is used only when the option string yields at least one
					// Label[value] entry. Otherwise this mode falls back to masked text entry with
					// a range label.
					if (ParseDataForComboBox(szOptionData, DataType, ref comboItems, ref m_ComboData))
					{
						combo = new ComboBox();
						
						for (int i=0; i<comboItems.Length; i++)
							combo.Items.Add (comboItems[i]);

						// The entry whose value equals the current one, compared as decimals, is
						// preselected. With no match the first entry stays selected.
						decimal newVal = Convert.ToDecimal(NewValue);
						decimal comboVal;
						for (int i=0; i<m_ComboData.Length; i++)
						{
							comboVal = Convert.ToDecimal(m_ComboData[i]);
							if (newVal == comboVal)
							{
								selIndex = i;
								break;
							}
						}
						if (combo.Items.Count>0 && selIndex<combo.Items.Count ) combo.SelectedIndex = selIndex;
						
						combo.DropDownStyle = ComboBoxStyle.DropDownList;
						// Attached after SelectedIndex is set, so OK stays disabled until the user
						// picks an entry.
						combo.SelectedIndexChanged +=new EventHandler(combo_SelectedIndexChanged);

						NewValueMTB.Visible = false;
						NewValueTB.Visible = false;
						LblNewValue.Visible = true;

						lblRange.Visible = false;

						NewValueCHKBOX.Visible = false;


						combo.Left = NewValueTB.Left;
						combo.Top = NewValueTB.Top;
						combo.Visible =true;
						this.Controls.Add(combo);
					}
					else 
					{
						// GetMask also sets MinVal and MaxVal, so it must run before the start
						// text is written. Writing NewValueMTB.Text raises
						// NewValueMTB_TextChanged, which clamps the value and copies it into
						// NewValueTB, where CheckNewValueTB decides whether OK is enabled.
						NewValueMTB.Mask = GetMask(DataType, LowVal, HighVal, ref NoDecimals);
						m_NoDecimals = NoDecimals;
						
						NewValueCHKBOX.Visible = false;

						NewValueMTB.Text = NewValue.ToString();
						
		
						lblRange.Text = "( "+LowVal.ToString()+" .... "+HighVal.ToString()+" )";
						lblRange.Visible = true;
				
					}
				}
				else if (inputMode == 0)
				{
					// Text entry for every type but Boolean. NewValueMTB stays hidden, as set in
					// InitializeComponent, and only feeds the start value into the visible
					// NewValueTB.
					if (DataType != typeof(Boolean))
					{
						CheckLowAndHighValue(DataType, ref LowVal, ref HighVal);
						NewValueMTB.Mask = GetMask(DataType, LowVal, HighVal, ref NoDecimals);
						m_NoDecimals = NoDecimals;
					
						NewValueCHKBOX.Visible = false;

						NewValueMTB.Text = NewValue.ToString();
						
		
						lblRange.Text = "( "+LowVal.ToString()+" .... "+HighVal.ToString()+" )";
						lblRange.Visible = true;
					}
					else
					{
						NewValueMTB.Visible = false;
						NewValueTB.Visible = false;
						LblNewValue.Visible = false;
						lblRange.Visible = false;
						NewValueCHKBOX.Visible = true;
						// Any start value above zero counts as true; 1 checks the box, while 0 and
						// negative numbers leave it clear.
						if (Convert.ToInt32(NewValue)>0)
						{
							NewValueCHKBOX.CheckState= CheckState.Checked;
						}
						else
						{
							NewValueCHKBOX.CheckState= CheckState.Unchecked;
						}


					}

				}
			
			
			
				// Blocks until the form closes; the OK and Cancel buttons set the result through
				// their DialogResult.
				DialogResult ret = base.ShowDialog();

				if (ret == DialogResult.OK)
				{
					// The password dialog runs when the configuration asks for it and the caller
					// has not waived it. Failing it returns Cancel before NewValue is touched.
					if (m_ConfigData.CnfConfig.SendVal != 0 && !bNoPasswordDialog)
					{
						UserAndPasswordForm frm = new UserAndPasswordForm (m_CultureString);
						if (!frm.ShowDialog (m_ConfigData.CnfData.SendVal, m_ConfigData.CnfData))
						{
							return  DialogResult.Cancel;
						}
						m_Username = frm.m_Username;
					}
					else if (szUseThisUserName.Trim().Length > 0)
					{
						m_Username = szUseThisUserName;
					}

					// The result comes from whichever control was built. num and combo stay null
					// in the other modes, so fallback text entry in mode 1 reaches the text
					// branch.
					if (inputMode == 2 && num != null) 
					{
						NewValue = Opc.Convert.ChangeType(num.Value,DataType);
					}
					else if (inputMode == 1 && combo != null)
					{
						NewValue = Opc.Convert.ChangeType(m_ComboData[combo.SelectedIndex],DataType);
					}
					else if (DataType != typeof(Boolean))
					{
						// Text is read from the visible NewValueTB, not from the masked box, and
						// an empty box cancels.
						string str = this.NewValueTB.Text.Trim();
						if (string.IsNullOrEmpty(str))
						{
							return DialogResult.Cancel;
						}
						str = str.Trim();
						str = str.Replace(" ", "");

												
						// NoDecimals here holds what GetMask left in it, which is 0 for integer
						// types.
						int useDataIndex = NoDecimals;
						decimal tempVal=UTILS.ParseData(str, DataType, ref useDataIndex);
						NewValue = (object) Opc.Convert.ChangeType(tempVal, DataType);
					}
					else
					{
						// The Boolean result is returned as the string "1" or "0", not as a
						// Boolean.
						if (NewValueCHKBOX.CheckState == CheckState.Checked)						
							NewValue = "1";
						else
							NewValue = "0";

					}
					return DialogResult.OK;
				}
				else
				{
					return DialogResult.Cancel;
				}
			}
			catch
			{
				return DialogResult.Cancel;
			}
		}

		//---------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.NewValueMTB = new System.Windows.Forms.MaskedTextBox();
			this.LblNewValue = new System.Windows.Forms.Label();
			this.NewValueCHKBOX = new System.Windows.Forms.CheckBox();
			this.lblRange = new System.Windows.Forms.Label();
			this.NewValueTB = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Enabled = false;
			this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonOK.Location = new System.Drawing.Point(15, 111);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(96, 40);
			this.buttonOK.TabIndex = 25;
			this.buttonOK.Tag = "Res=BTN_OK";
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonCancel.Location = new System.Drawing.Point(144, 111);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 40);
			this.buttonCancel.TabIndex = 26;
			this.buttonCancel.Tag = "Res=BTN_CANCEL";
			this.buttonCancel.Text = "Abbruch";
			// 
			// NewValueMTB
			// 
			this.NewValueMTB.Location = new System.Drawing.Point(114, 80);
			this.NewValueMTB.Name = "NewValueMTB";
			this.NewValueMTB.Size = new System.Drawing.Size(100, 20);
			this.NewValueMTB.TabIndex = 28;
			this.NewValueMTB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NewValueMTB.Visible = false;
			this.NewValueMTB.TextChanged += new System.EventHandler(this.NewValueMTB_TextChanged);
			// 
			// LblNewValue
			// 
			this.LblNewValue.AutoSize = true;
			this.LblNewValue.Location = new System.Drawing.Point(46, 31);
			this.LblNewValue.Name = "LblNewValue";
			this.LblNewValue.Size = new System.Drawing.Size(62, 13);
			this.LblNewValue.TabIndex = 29;
			this.LblNewValue.Tag = "Res=LBL_NEWVALUE";
			this.LblNewValue.Text = "Neuer Wert";
			// 
			// NewValueCHKBOX
			// 
			this.NewValueCHKBOX.AutoSize = true;
			this.NewValueCHKBOX.Location = new System.Drawing.Point(114, 31);
			this.NewValueCHKBOX.Name = "NewValueCHKBOX";
			this.NewValueCHKBOX.Size = new System.Drawing.Size(81, 17);
			this.NewValueCHKBOX.TabIndex = 30;
			this.NewValueCHKBOX.Tag = "Res=LBL_NEWVALUE";
			this.NewValueCHKBOX.Text = "Neuer Wert";
			this.NewValueCHKBOX.UseVisualStyleBackColor = true;
			this.NewValueCHKBOX.Visible = false;
			this.NewValueCHKBOX.CheckedChanged += new System.EventHandler(this.NewValueCHKBOX_CheckedChanged);
			// 
			// lblRange
			// 
			this.lblRange.AutoSize = true;
			this.lblRange.Location = new System.Drawing.Point(63, 65);
			this.lblRange.Name = "lblRange";
			this.lblRange.Size = new System.Drawing.Size(62, 13);
			this.lblRange.TabIndex = 31;
			this.lblRange.Tag = "Res=LBL_NEWVALUE";
			this.lblRange.Text = "Neuer Wert";
			// 
			// NewValueTB
			// 
			this.NewValueTB.Location = new System.Drawing.Point(114, 28);
			this.NewValueTB.Name = "NewValueTB";
			this.NewValueTB.Size = new System.Drawing.Size(100, 20);
			this.NewValueTB.TabIndex = 32;
			this.NewValueTB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NewValueTB.TextChanged += new System.EventHandler(this.NewValueTB_TextChanged);
			// 
			// SendValueForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(259, 177);
			this.Controls.Add(this.lblRange);
			this.Controls.Add(this.NewValueCHKBOX);
			this.Controls.Add(this.LblNewValue);
			this.Controls.Add(this.NewValueMTB);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.NewValueTB);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendValueForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=FRM_SENDVAL";
			this.Text = "SendValueForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		//---------------------------------------------------------------------------------
		private void CheckLowAndHighValue(Type DataType, ref object LowVal, ref object HighVal)
		{
			// Null bounds are replaced by the full range of the listed numeric types; any other
			// type, such as Decimal or String, keeps null bounds.
			if (LowVal == null)
			{
				if (DataType == typeof(System.Byte))
					LowVal = Byte.MinValue;
				else if (DataType == typeof(System.SByte))
					LowVal = SByte.MinValue;
				else if (DataType == typeof(System.UInt16))
					LowVal = UInt16.MinValue;
				else if (DataType == typeof(System.Int16))
					LowVal = Int16.MinValue;
				else if (DataType == typeof(System.UInt32))
					LowVal = UInt32.MinValue;
                else if (DataType == typeof(System.Int32))
                    LowVal = Int32.MinValue;
                else if (DataType == typeof(System.UInt64))
                    LowVal = UInt64.MinValue;
				else if (DataType == typeof(System.Int64))
					LowVal = Int64.MinValue;
				else if (DataType == typeof(System.Single))
					LowVal = Single.MinValue;
				else if (DataType == typeof(System.Double))
					LowVal = Double.MinValue;
			}

			if (HighVal == null)
			{
				if (DataType == typeof(System.Byte))
					HighVal = Byte.MaxValue;
				else if (DataType == typeof(System.SByte))
					HighVal = SByte.MaxValue;
				else if (DataType == typeof(System.UInt16))
					HighVal = UInt16.MaxValue;
				else if (DataType == typeof(System.Int16))
					HighVal = Int16.MaxValue;
				else if (DataType == typeof(System.UInt32))
					HighVal = UInt32.MaxValue;
                else if (DataType == typeof(System.Int32))
                    HighVal = Int32.MaxValue;
                else if (DataType == typeof(System.UInt64))
                    HighVal = UInt64.MaxValue;
				else if (DataType == typeof(System.Int64))
					HighVal = Int64.MaxValue;
				else if (DataType == typeof(System.Single))
					HighVal = Single.MaxValue;
				else if (DataType == typeof(System.Double))
					HighVal = Double.MaxValue;
			}
		}

		//---------------------------------------------------------------------------------
		private void CheckValue(Type DataType, ref object NewVal)
		{
			// Uses the same type table as CheckLowAndHighValue, but a null value becomes the
			// type's minimum. A non-null value is left as it is, even when it lies outside the
			// bounds.
			if (NewVal == null)
			{
                if (DataType == typeof(System.Byte))
                    NewVal = Byte.MinValue;
                else if (DataType == typeof(System.SByte))
                    NewVal = SByte.MinValue;
                else if (DataType == typeof(System.UInt16))
                    NewVal = UInt16.MinValue;
                else if (DataType == typeof(System.Int16))
                    NewVal = Int16.MinValue;
                else if (DataType == typeof(System.UInt32))
                    NewVal = UInt32.MinValue;
                else if (DataType == typeof(System.Int32))
                    NewVal = Int32.MinValue;
                else if (DataType == typeof(System.UInt64))
                    NewVal = UInt64.MinValue;
                else if (DataType == typeof(System.Int64))
                    NewVal = Int64.MinValue;
                else if (DataType == typeof(System.Single))
                    NewVal = Single.MinValue;
                else if (DataType == typeof(System.Double))
                    NewVal = Double.MinValue;
			}
		}

		//---------------------------------------------------------------------------------
		private string GetMask(Type DataType, object LowVal, object HighVal, ref short NoDecimals)
		{
			// Builds a MaskedTextBox mask and, as a side effect, stores the entry limits in MinVal
			// and MaxVal. Null bounds default to -1000 and 1000 before both are cut to the type's
			// range, and integer types force NoDecimals to 0 through the ref parameter.
			int NoIntegers = 3;

			if (LowVal == null)
				MinVal = -1000.0;
			else
				MinVal = Convert.ToDouble(LowVal);

			if (HighVal == null)
				MaxVal = 1000.0;
			else
				MaxVal = Convert.ToDouble(HighVal);

            if (DataType == typeof(System.Byte))
            {
                MinVal = Math.Max(MinVal, (double)Byte.MinValue);
                MaxVal = Math.Min(MaxVal, (double)Byte.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.SByte))
            {
                MinVal = Math.Max(MinVal, (double)SByte.MinValue);
                MaxVal = Math.Min(MaxVal, (double)SByte.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.UInt16))
            {
                MinVal = Math.Max(MinVal, (double)UInt16.MinValue);
                MaxVal = Math.Min(MaxVal, (double)UInt16.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.Int16))
            {
                MinVal = Math.Max(MinVal, (double)Int16.MinValue);
                MaxVal = Math.Min(MaxVal, (double)Int16.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.UInt32))
            {
                MinVal = Math.Max(MinVal, (double)UInt32.MinValue);
                MaxVal = Math.Min(MaxVal, (double)UInt32.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.Int32))
            {
                MinVal = Math.Max(MinVal, (double)Int32.MinValue);
                MaxVal = Math.Min(MaxVal, (double)Int32.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.UInt64))
            {
                MinVal = Math.Max(MinVal, (double)UInt64.MinValue);
                MaxVal = Math.Min(MaxVal, (double)UInt64.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.Int64))
            {
                MinVal = Math.Max(MinVal, (double)Int64.MinValue);
                MaxVal = Math.Min(MaxVal, (double)Int64.MaxValue);
                NoDecimals = 0;
            }
            else if (DataType == typeof(System.Single))
            {
                MinVal = Math.Max(MinVal, (double)Single.MinValue);
                MaxVal = Math.Min(MaxVal, (double)Single.MaxValue);
            }
            else if (DataType == typeof(System.Double))
            {
                MinVal = Math.Max(MinVal, (double)Double.MinValue);
                MaxVal = Math.Min(MaxVal, (double)Double.MaxValue);
            }

            // The integer digit count follows the width of the range, rounded to nearest. Byte
            // 0..255 gives log10(255)≈2.41, rounded to 2, plus 1, so 3 digits. A Double with full
            // bounds overflows to infinity, is capped at double.MaxValue and gives 308+1 digits.
            double ValRange = Math.Abs(MaxVal - MinVal);
            if (double.IsInfinity(ValRange))
                ValRange = double.MaxValue;
            if (ValRange > 0)
            {
                NoIntegers = Convert.ToInt32(Math.Log10(ValRange)) + 1;
            }
            else
            {
                // Zero width, as with equal bounds, gets one digit.
                NoIntegers = 1;
            } 

			// Narrow ranges can give zero or fewer digits, e.g. width 0.01 gives -2+1=-1, so one
			// digit is the floor.
			if (NoIntegers<1)
				NoIntegers = 1;

			string newMask ="";
			// Only the last integer place is required ("0") and the rest are optional ("#"). The
			// first decimal place adds the separator and a required digit, and later ones are
			// optional; 3 integers and 2 decimals give "##0.0#".
			for (int i=0; i<NoIntegers; i++)
			{
				if (i==NoIntegers-1)
					newMask += "0";
				else
					newMask += "#";
			}
			for (int i=0; i<NoDecimals; i++)
			{
				if (i==0)
					newMask += ".0";
				else
					newMask += "#";
			}

			return newMask;
			
		}

		//---------------------------------------------------------------------------------
		private void NewValueMTB_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The masked box pads with '_' prompt characters; these and spaces are removed
				// before parsing.
				string newVal  = NewValueMTB.Text.Trim();
				newVal  = newVal.Replace("_"," ");
				newVal = newVal.Trim();
				newVal = newVal.Replace(" ","");	
								
				int useDataIndex=0;
				// Text that fails to parse lands in the empty catch, and NewValueTB is left as it
				// was.
				decimal tempVal=UTILS.ParseData(newVal, m_DataType, ref useDataIndex);
				double val = Convert.ToDouble(tempVal);
				// Values beyond the limits from GetMask are clamped, so a start value of 300 for a
				// Byte is shown as 255.
				if (val > MaxVal)
				{
					val = MaxVal;
					
				}
				else if (val < MinVal)
				{
					val = MinVal;
				}
				NewValueMTB.Text = val.ToString();
				// Copying into NewValueTB raises its TextChanged, so CheckNewValueTB runs on the
				// start value and sets the OK button.
				NewValueTB.Text = NewValueMTB.Text;
			}
			catch{}
		}


		//-----------------------------
		private bool CheckNewValueTB()
		{
			try
			{			
				// Runs on every change of NewValueTB and returns whether OK may be enabled. It
				// keeps digits, one leading sign and one decimal separator, drops surplus decimals
				// and any other characters, tests the result against MinVal and MaxVal, and
				// rewrites the box in normalised form.
				string str = NewValueTB.Text.Trim();
				string parsedStr = null;
				bool PlusMinusSetatStart = false;
				bool decimalPointSet = false;
				// The current culture's decimal separator is found by formatting 1.1 and reading
				// the second character.
				float x = (float)1.1;
				string testStr = x.ToString("0.0");
				int index = 0;
				char decPoint = '.';
				System.Int16 decCnt = 0;
				string sizeSet = "0";

				if (string.IsNullOrEmpty(str))
				{
					// Only text that is not yet empty is cleared: the assignment re-enters this
					// check through NewValueTB_TextChanged, and under Mono clearing an empty box
					// raises TextChanged again.
					if (NewValueTB.Text.Length > 0)
						NewValueTB.Text = null;
					return false;
				}
                
				if (testStr.Substring(1, 1) == ",")
				{
					decPoint = ',';
				}

				// The other separator is swapped for the culture's one, so either '.' or ',' can
				// be typed.
				if (testStr.Substring(1, 1) == "." && str.IndexOf(",") != -1)
				{
					str = str.Replace(",", ".");
				}
				else if (testStr.Substring(1, 1) == "," && str.IndexOf(".") != -1)
				{
					str = str.Replace(".", ",");
				}

                System.CharEnumerator e = str.GetEnumerator();
				
				e.Reset();
				while (e.MoveNext())
				{
					{
						// Example with two decimals allowed and '.' as separator: "a-1.2345" keeps
						// '-', '1', '.', '2' and '3', giving "-1.23" with format "0.00". The 'a',
						// '4' and '5' are dropped.
						if (char.IsDigit(e.Current))
						{
							// decCnt counts digits after the separator, and once it passes
							// m_NoDecimals further digits are dropped. Each kept decimal digit
							// adds a "0" to the format string sizeSet.
							if (decimalPointSet) decCnt++;
							if (decCnt<=m_NoDecimals)
							{
								parsedStr += e.Current;
								index ++;
								
								if (decimalPointSet) 
									sizeSet += "0";
							}
						}
						else
						{
							// A sign is kept only when nothing has been kept yet.
							if (index == 0 && !PlusMinusSetatStart)
							{
								if (e.Current == '+' || e.Current == '-')
								{
									parsedStr += e.Current;
									PlusMinusSetatStart = true;
									index ++;
									continue;
								}
							}
							if (!decimalPointSet && e.Current == decPoint)
							{
								decimalPointSet = true;

								// With no decimals allowed, the separator still goes into the text
								// but adds nothing to sizeSet, and every later digit is dropped.
								if (m_NoDecimals>0)
									sizeSet += ".";

								parsedStr += e.Current;
								index ++;
							}
						}
					}
				}


				// A lone sign is not yet a number, so OK stays disabled and the text is left for
				// further typing.
				if (PlusMinusSetatStart && index == 1)
					return false;

				decimal tempVal=Convert.ToDecimal(parsedStr);
				double val = Convert.ToDouble(tempVal);
				int useDataIndex=0;

				// Only in-range values are parsed again through UTILS.ParseData for the target
				// type. Out-of-range values return false below without changing the text, which
				// disables OK.
				if (val >= MinVal && val <= MaxVal)
				{
					tempVal=UTILS.ParseData(parsedStr, m_DataType, ref useDataIndex);
					val = Convert.ToDouble(tempVal);
				}

				if (val > MaxVal)
				{
					val = MaxVal;
					return false;
				}
				else if (val < MinVal)
				{
					val = MinVal;
					return false;
				}


				// Text is rewritten only when it differs, because the assignment re-enters this
				// check through NewValueTB_TextChanged. A signed zero keeps its sign, so "-0.5"
				// can be typed.
				string shown = (PlusMinusSetatStart && val == 0 ? parsedStr.Substring(0, 1) : "") + val.ToString(sizeSet);
				// While sizeSet ends in the separator, the user has just typed it and the box is
				// left alone, so "12." is not formatted back to "12".
				if (NewValueTB.Text != shown && !sizeSet.EndsWith("."))
				{
					NewValueTB.Text = shown;
				
				}
				return true;
			}
			catch
			{
				string sizeSet = "0";

				for (int v=0; v<m_NoDecimals; v++)
				{
					if (v==0)
						sizeSet += ".0";
					else
						sizeSet += "0";
				
				}
				// On a failure, such as a text that is only a separator, the box is reset to
				// MinVal and true is returned. The assignment re-enters this check through
				// TextChanged.
				NewValueTB.Text = MinVal.ToString();
				return true;
			}
		}

		//--------------------------------
		private bool ParseDataForComboBox(string szData, Type DataType, ref string[] ComboItems, ref object[] ComboData)
		{
			float      tempF = (float)1.1;

			string decVal = tempF.ToString();
            decVal = decVal.Substring(1, 1);

            try
            {
                // Returns true only when at least one entry parses. Null or blank input returns
                // false at once, which sends ShowDialog to text entry.
                if (szData == null || szData.Trim() == "")
                    return false;

                // Entries are separated by '|' and written Label[value]; "Off[0]|On[1]" gives the
                // items "Off" and "On" with values parsed from "0" and "1".
                string[] strisOptionArr = szData.Split('|');
                if (strisOptionArr.Length > 0)
                {
                    int nResAsInt = 0;
                    int cnt = 0;
                    ComboData = new object[strisOptionArr.Length];
                    ComboItems = new string[strisOptionArr.Length];
                    foreach (string strCurrCombo in strisOptionArr)
                    {
                        int indexFrom = strCurrCombo.IndexOf("[");
                        int indexTo = strCurrCombo.IndexOf("]");
                        // An entry without both brackets in order, or with an empty label such as
                        // "[5]", is skipped rather than failing the whole list.
                        if (indexFrom > 0 && indexTo > 0 && indexTo > indexFrom)
                        {
                            ComboItems[cnt] = strCurrCombo.Substring(0, indexFrom);
                            string strRes = strCurrCombo.Substring(indexFrom + 1, indexTo - indexFrom - 1);


                            ComboData[cnt] = UTILS.ParseData(strRes, DataType, ref nResAsInt);
                            cnt++;
                        }
                    }
                    if (cnt > 0)
                    {
                        // Both arrays are cut to the number of kept entries, so they stay parallel
                        // to the combo items.
                        Array.Resize(ref ComboItems, cnt);
                        Array.Resize(ref ComboData, cnt);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure is logged and shown, and the false returned below makes
                // ShowDialog use text entry.
                DebugInfo.AddMessageToLogFile((short)System.Diagnostics.EventLogEntryType.Error, "(NI-V6) Exception: " + ex.Message + " : " + szData);
                MessageBox.Show(ex.Message + " : " + szData, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

			return false;
		}		

		//---------------------------------------------------------------------------------
		private void NewValueTB_TextChanged(object sender, System.EventArgs e)
		{
			// Runs on every edit, including those CheckNewValueTB makes itself, so OK tracks
			// whether the current text is a valid in-range value.
			if (CheckNewValueTB())
				buttonOK.Enabled = true;
			else
				buttonOK.Enabled = false;

		}

		//---------------------------------------------------------------------------------
		private void combo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any selection the user makes enables OK, and nothing disables it again.
			buttonOK.Enabled = true;
		}

		//---------------------------------------------------------------------------------
		private void num_ValueChanged(object sender, System.EventArgs e)
		{
			// Any change of the spin value enables OK, whether or not it returns to the start
			// value.
			buttonOK.Enabled = true;
		}

		//---------------------------------------------------------------------------------
		private void NewValueCHKBOX_CheckedChanged(object sender, System.EventArgs e)
		{
			// In Boolean mode OK stays disabled until the check state has been toggled at least
			// once.
			buttonOK.Enabled = true;
		}
	}
}
