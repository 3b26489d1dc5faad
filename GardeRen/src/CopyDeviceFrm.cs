/*
 * A modal dialog copies one device, with its items, to a new bus address and optionally a new
 * interface number. The constructor fixes the source address, the source interface and the base of
 * the automatic prefix. One of the two ShowDialog overloads must then set the device table, the
 * item table and the row holding the LastPid counter before the dialog opens. On Execute, the
 * click handler copies either the source device and items found by address and interface, or the
 * contents of separate clone tables, and advances LastPid for each new item. The radio buttons
 * only decide what prefixTXT shows and which prefix string is passed on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Description of CopyDeviceFrm.
	/// </summary>
	public class CopyDeviceFrm : System.Windows.Forms.Form
	{
       private CONFIG m_cnfData;
       MSIResources res;

       private string m_DeviceName;
       /// <summary>
       /// Item table that receives the new items; in the non-clone path the source items are also
       /// selected from it.
       /// </summary>
       System.Data.DataTable m_dt;
       /// <summary>
       /// Row whose LastPid column holds the highest PID handed out so far; it is read before
       /// copying and advanced as new items are made.
       /// </summary>
       System.Data.DataRow m_drPid;
       /// <summary>
       /// Device table that receives the copied device row; in the non-clone path it also supplies
       /// the source device.
       /// </summary>
       System.Data.DataTable m_dtDev;
       byte m_bIfcType;
       /// <summary>
       /// Target interface number; zero keeps the source's interface on the copy and in the
       /// automatic prefix.
       /// </summary>
       byte m_bNewIfcNr;
       /// <summary>
       /// Interface number of the source device, used with m_nAddr to find it; the parameterized
       /// constructor overwrites the initial 1.
       /// </summary>
       byte m_bIfcNr = 1;
       Int16 m_DevType;
       string m_szPrefix;
       /// <summary>
       /// Address of the source device, not the target; the target address is read from adrComboB
       /// when Execute is clicked.
       /// </summary>
       Int16 m_nAddr;
       System.Data.DataTable m_dtDevClone;
       System.Data.DataTable m_dtItemClone;
       /// <summary>
       /// Chooses the copy source in btnExecute_Click: true uses the clone tables, false uses the
       /// rows found by m_nAddr and m_bIfcNr.
       /// </summary>
       bool m_bCloneCopy;

        /// <summary>
        /// Culture for resource texts, the help file and MSIItemDB; it stays "de" when the
        /// parameterless constructor is used.
        /// </summary>
        string m_CultureString = "de";

       private System.Windows.Forms.GroupBox groupBox2;
       public System.Windows.Forms.TextBox prefixTXT;
       public System.Windows.Forms.RadioButton noPrefixRBTN;
       public System.Windows.Forms.RadioButton prefixinpRBTN;
       public System.Windows.Forms.RadioButton automRBTN;
       public System.Windows.Forms.TextBox descriptionTXT;
       private System.Windows.Forms.Label label4;
       private System.Windows.Forms.Button btnCancel;
       private System.Windows.Forms.Button btnExecute;
       private System.Windows.Forms.Label label1;
       private System.Windows.Forms.Label deviceLBL;
       public System.Windows.Forms.ComboBox adrComboB;
       private System.Windows.Forms.Label label2;
       public System.Windows.Forms.RadioButton fromItemRBTN;
       private System.Windows.Forms.HelpProvider helpProvider1;
       private System.ComponentModel.IContainer components;

		public CopyDeviceFrm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms
			// designer support.
			//
			InitializeComponent();
		}

		public CopyDeviceFrm(string CultureString, CONFIG cnfData, string szDevName, byte bIfcType, 
            byte bIfcNr, Int16 devType, Int16 nAddr, byte bNewIfcNr)
		{
			//
			// The InitializeComponent() call is required for Windows Forms
			// designer support.
			//
			InitializeComponent();

            m_cnfData = cnfData;
            m_CultureString = CultureString;
            m_DeviceName = szDevName; 

            // The label shows the name only up to the interface suffix, so "X (IFC:2)" becomes "X
            // " with the trailing space kept.
            int nIndex = szDevName.IndexOf("(IFC:");
            if(nIndex != -1)
            {
                this.deviceLBL.Text = szDevName.Substring(0,nIndex);
            }
            else
                this.deviceLBL.Text = szDevName;
            
            m_bIfcType = bIfcType;
            m_bIfcNr = bIfcNr;
            m_DevType = devType;
            m_nAddr = nAddr;
            m_bNewIfcNr = bNewIfcNr;
     
            // The automatic prefix base is the interface family name, "/IFC" and the target
            // interface number, or the source number when no new one is given; new number 3 gives
            // "<family>/IFC3".
            if(bNewIfcNr > 0)
               m_szPrefix = IFCTYPE.GetFamilyName(m_bIfcType) + "/IFC" + m_bNewIfcNr.ToString("0");
            else
               m_szPrefix = IFCTYPE.GetFamilyName(m_bIfcType) + "/IFC" + m_bIfcNr.ToString("0");

            // Help path and translated texts are optional, so any failure here is swallowed and
            // the dialog still opens with the texts set so far.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                helpProvider1.HelpNamespace = System.Windows.Forms.Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(),
                    m_CultureString);
                res = new MSIResources(m_CultureString);
                res.ChangeTextInForm(this);
            }
            catch
            {
                
            }
            // Reached after success and after a swallowed failure alike, so the wait cursor is
            // reset in both cases.
            this.Cursor = Cursors.Default;;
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
  
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
           this.groupBox2 = new System.Windows.Forms.GroupBox();
           this.fromItemRBTN = new System.Windows.Forms.RadioButton();
           this.prefixTXT = new System.Windows.Forms.TextBox();
           this.noPrefixRBTN = new System.Windows.Forms.RadioButton();
           this.prefixinpRBTN = new System.Windows.Forms.RadioButton();
           this.automRBTN = new System.Windows.Forms.RadioButton();
           this.descriptionTXT = new System.Windows.Forms.TextBox();
           this.label4 = new System.Windows.Forms.Label();
           this.btnCancel = new System.Windows.Forms.Button();
           this.btnExecute = new System.Windows.Forms.Button();
           this.label1 = new System.Windows.Forms.Label();
           this.deviceLBL = new System.Windows.Forms.Label();
           this.adrComboB = new System.Windows.Forms.ComboBox();
           this.label2 = new System.Windows.Forms.Label();
           this.helpProvider1 = new System.Windows.Forms.HelpProvider();
           this.groupBox2.SuspendLayout();
           this.SuspendLayout();
           // 
           // groupBox2
           // 
           this.groupBox2.Controls.Add(this.fromItemRBTN);
           this.groupBox2.Controls.Add(this.prefixTXT);
           this.groupBox2.Controls.Add(this.noPrefixRBTN);
           this.groupBox2.Controls.Add(this.prefixinpRBTN);
           this.groupBox2.Controls.Add(this.automRBTN);
           this.groupBox2.Location = new System.Drawing.Point(16, 128);
           this.groupBox2.Name = "groupBox2";
           this.groupBox2.Size = new System.Drawing.Size(416, 128);
           this.groupBox2.TabIndex = 41;
           this.groupBox2.TabStop = false;
           this.groupBox2.Tag = "Res=GRPB_PREFIX";
           this.groupBox2.Text = "Item - Prefix";
           // 
           // fromItemRBTN
           // 
           this.fromItemRBTN.Location = new System.Drawing.Point(16, 72);
           this.fromItemRBTN.Name = "fromItemRBTN";
           this.fromItemRBTN.Size = new System.Drawing.Size(160, 16);
           this.fromItemRBTN.TabIndex = 35;
           this.fromItemRBTN.Tag = "Res=RBTN_USEEXISTING";
           this.fromItemRBTN.Text = "Übernehmen";
           this.fromItemRBTN.CheckedChanged += new System.EventHandler(this.fromItemRBTN_CheckedChanged);
           // 
           // prefixTXT
           // 
           this.prefixTXT.Enabled = false;
           this.prefixTXT.Location = new System.Drawing.Point(112, 40);
           this.prefixTXT.Name = "prefixTXT";
           this.prefixTXT.Size = new System.Drawing.Size(296, 20);
           this.prefixTXT.TabIndex = 34;
           this.prefixTXT.Text = "";
           this.prefixTXT.Visible = false;
           // 
           // noPrefixRBTN
           // 
           this.noPrefixRBTN.Location = new System.Drawing.Point(16, 96);
           this.noPrefixRBTN.Name = "noPrefixRBTN";
           this.noPrefixRBTN.Size = new System.Drawing.Size(96, 16);
           this.noPrefixRBTN.TabIndex = 2;
           this.noPrefixRBTN.Tag = "Res=RBTN_NOPREFIX";
           this.noPrefixRBTN.Text = "Kein";
           this.noPrefixRBTN.CheckedChanged += new System.EventHandler(this.noPrefixRBTN_CheckedChanged);
           // 
           // prefixinpRBTN
           // 
           this.prefixinpRBTN.Location = new System.Drawing.Point(16, 48);
           this.prefixinpRBTN.Name = "prefixinpRBTN";
           this.prefixinpRBTN.Size = new System.Drawing.Size(96, 16);
           this.prefixinpRBTN.TabIndex = 1;
           this.prefixinpRBTN.Tag = "Res=RBTN_INPUTPREFIX";
           this.prefixinpRBTN.Text = "Eingabe";
           this.prefixinpRBTN.CheckedChanged += new System.EventHandler(this.prefixinpRBTN_CheckedChanged);
           // 
           // automRBTN
           // 
           this.automRBTN.Checked = true;
           this.automRBTN.Location = new System.Drawing.Point(16, 24);
           this.automRBTN.Name = "automRBTN";
           this.automRBTN.Size = new System.Drawing.Size(96, 16);
           this.automRBTN.TabIndex = 0;
           this.automRBTN.TabStop = true;
           this.automRBTN.Tag = "Res=RBTN_AUTOPREFIX";
           this.automRBTN.Text = "Automatisch";
           this.automRBTN.CheckedChanged += new System.EventHandler(this.automRBTN_CheckedChanged);
           // 
           // descriptionTXT
           // 
           this.descriptionTXT.Location = new System.Drawing.Point(120, 86);
           this.descriptionTXT.Name = "descriptionTXT";
           this.descriptionTXT.Size = new System.Drawing.Size(312, 20);
           this.descriptionTXT.TabIndex = 40;
           this.descriptionTXT.Text = "";
           // 
           // label4
           // 
           this.label4.Location = new System.Drawing.Point(16, 86);
           this.label4.Name = "label4";
           this.label4.Size = new System.Drawing.Size(100, 32);
           this.label4.TabIndex = 39;
           this.label4.Tag = "Res=LBL_DEVDESCR";
           this.label4.Text = "Geräte - Beschreibung";
           // 
           // btnCancel
           // 
           this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
           this.btnCancel.Location = new System.Drawing.Point(264, 288);
           this.btnCancel.Name = "btnCancel";
           this.btnCancel.Size = new System.Drawing.Size(88, 40);
           this.btnCancel.TabIndex = 38;
           this.btnCancel.Tag = "Res=BTN_CANCEL";
           this.btnCancel.Text = "Abbrechen";
           // 
           // btnExecute
           // 
           this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
           this.btnExecute.Location = new System.Drawing.Point(88, 288);
           this.btnExecute.Name = "btnExecute";
           this.btnExecute.Size = new System.Drawing.Size(88, 40);
           this.btnExecute.TabIndex = 37;
           this.btnExecute.Tag = "Res=BTN_EXECUTE";
           this.btnExecute.Text = "Ausführen";
           this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
           // 
           // label1
           // 
           this.label1.Location = new System.Drawing.Point(16, 22);
           this.label1.Name = "label1";
           this.label1.Size = new System.Drawing.Size(100, 24);
           this.label1.TabIndex = 33;
           this.label1.Tag = "Res=LBL_NEWDEV";
           this.label1.Text = "Neues Gerät";
           // 
           // deviceLBL
           // 
           this.deviceLBL.Location = new System.Drawing.Point(128, 22);
           this.deviceLBL.Name = "deviceLBL";
           this.deviceLBL.Size = new System.Drawing.Size(224, 24);
           this.deviceLBL.TabIndex = 35;
           this.deviceLBL.Text = "KS98";
           // 
           // adrComboB
           // 
           this.adrComboB.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15"});
           this.adrComboB.Location = new System.Drawing.Point(128, 54);
           this.adrComboB.Name = "adrComboB";
           this.adrComboB.Size = new System.Drawing.Size(56, 21);
           this.adrComboB.TabIndex = 36;
           this.adrComboB.Text = "0";
           this.adrComboB.SelectedIndexChanged += new System.EventHandler(this.adrComboB_SelectedIndexChanged);
           // 
           // label2
           // 
           this.label2.Location = new System.Drawing.Point(16, 54);
           this.label2.Name = "label2";
           this.label2.Size = new System.Drawing.Size(100, 24);
           this.label2.TabIndex = 34;
           this.label2.Tag = "Res=LBL_DEVADDR";
           this.label2.Text = "Geräteadresse";
           // 
           // CopyDeviceFrm
           // 
           this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
           this.ClientSize = new System.Drawing.Size(464, 341);
           this.Controls.Add(this.groupBox2);
           this.Controls.Add(this.descriptionTXT);
           this.Controls.Add(this.label4);
           this.Controls.Add(this.btnCancel);
           this.Controls.Add(this.btnExecute);
           this.Controls.Add(this.label1);
           this.Controls.Add(this.deviceLBL);
           this.Controls.Add(this.adrComboB);
           this.Controls.Add(this.label2);
           this.MaximizeBox = false;
           this.MinimizeBox = false;
           this.Name = "CopyDeviceFrm";
           this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
           this.Tag = "Res=DLG_COPYDEV";
           this.Text = "Gerät kopieren";
           this.groupBox2.ResumeLayout(false);
           this.ResumeLayout(false);

		}

       /// <summary>
       /// Prepares a copy from the live tables; calling the inherited ShowDialog directly leaves
       /// these fields null, and Execute then ends in the exception message.
       /// </summary>
       public DialogResult ShowDialog(DataTable dt, DataTable dtDev, DataRow drPid)
       {
           m_dt = dt;
           m_dtDev = dtDev;
           m_drPid = drPid;
           m_bCloneCopy = false;

           DialogResult retVal;
           retVal = this.ShowDialog();
           return retVal;
       }

       /// <summary>
       /// Prepares a copy whose device and items come from the clone tables instead of from m_dtDev
       /// and m_dt.
       /// </summary>
       public DialogResult ShowDialog(DataTable dt, DataTable dtDev, DataRow drPid, DataTable dtDevClone,
           DataTable dtItemClone)
       {
           m_dt = dt;
           m_dtDev = dtDev;
           m_drPid = drPid;
           m_dtDevClone = dtDevClone;
           m_dtItemClone = dtItemClone;
           m_bCloneCopy = true;
           
           DialogResult retVal;
           retVal = this.ShowDialog();
           return retVal;
       }

       /// <summary>
       /// btnExecute carries DialogResult.OK, so the dialog closes with OK after this handler even
       /// when an error message was shown.
       /// </summary>
       private void btnExecute_Click(object sender, System.EventArgs e)
       {
           try
           {
               // Nothing is copied when no list entry is selected, for example when a value was
               // typed into the combo box.
               if (adrComboB.SelectedIndex >= 0)
               {
                   if(!m_bCloneCopy)
                   {
                       Int16 nAddr;
                       nAddr = Convert.ToInt16(adrComboB.Items[adrComboB.SelectedIndex]);

                       string filter;
                       // Selects the source by its own address and interface, e.g. "Adresse = 3
                       // AND Interfacenummer = 1"; the chosen target address plays no part here.
                       filter = "Adresse = " + m_nAddr.ToString() + " AND Interfacenummer = " + m_bIfcNr.ToString();

                       DataRow[] rows;
                       rows = m_dtDev.Select(filter);

                       // Only the first matching device is copied; with no match neither the
                       // device nor any item is copied.
                       if (rows.Length > 0)
                       {
                           // Copy device
                           DataRow drDev = rows[0];
                           DataRow drSetDevice;
                           drSetDevice = m_dtDev.NewRow();
                           // Copies every column by position, so the new row starts as an exact
                           // duplicate before address, interface and description are overwritten.
                           for (int i = 0; i < drDev.ItemArray.Length; i++)
                               drSetDevice[i] = drDev[i];

                           drSetDevice["Adresse"] = nAddr;
                           if (m_bNewIfcNr > 0)
                               drSetDevice["Interfacenummer"] = m_bNewIfcNr;

                           // An empty description keeps the source device's description.
                           if (!String.IsNullOrEmpty(descriptionTXT.Text))
                               drSetDevice["GeraeteBeschreibung"] = descriptionTXT.Text;

                           m_dtDev.Rows.Add(drSetDevice);

                           // Copy item(s)
                           rows = m_dt.Select(filter);
                           // The items selected just above share the source address and interface;
                           // each copy gets a new PID following LastPid.
                           int nNewPid;
                           nNewPid = Convert.ToInt32(m_drPid["LastPid"]);
                           MSIItemDB itemModify = new MSIItemDB(m_CultureString);

                           string szPref;
                           // Maps the checked radio button to the prefix passed to the item copy:
                           // none gives "", automatic "./", use existing "/", input the typed
                           // text; the description is the fallback if none is checked.
                           if (noPrefixRBTN.Checked)
                               szPref = "";
                           else if(automRBTN.Checked)
                               szPref = "./";
                           else if (fromItemRBTN.Checked)
                               szPref = "/";
                           else if (prefixinpRBTN.Checked)
                               szPref = prefixTXT.Text;
                           else
                               szPref = descriptionTXT.Text;

                           // PIDs run on from LastPid: with LastPid 100 and three source items the
                           // copies get 101, 102 and 103, and LastPid ends at 103.
                           nNewPid++;
                           foreach (DataRow drItem in rows)
                           {
                               int nSrcPid;
                               nSrcPid = Convert.ToInt32(drItem["PID"]);
                               itemModify.CopyItemWithNewAddr(m_dt, nSrcPid, nNewPid, (UInt16)nAddr, m_bNewIfcNr, szPref);
                               // LastPid is updated after each item, so the PIDs of items already
                               // copied stay counted if a later copy throws.
                               m_drPid["LastPid"] = nNewPid;
                               nNewPid++;
                           }
                       }
                   }
                   else
                   {
                       Int16 nAddr;
                       
                       nAddr = Convert.ToInt16(adrComboB.Items[adrComboB.SelectedIndex]);

                       DataRow[] rows;
                       // Select() without a filter returns all rows of the clone table; only the
                       // first becomes the new device.
                       rows = m_dtDevClone.Select();

                       if (rows.Length > 0)
                       {
                           // Copy device
                           DataRow drDev = rows[0];
                           DataRow drSetDevice;
                           drSetDevice = m_dtDev.NewRow();
                           // Copying by position relies on the clone table having the same column
                           // order as m_dtDev.
                           for (int i = 0; i < drDev.ItemArray.Length; i++)
                               drSetDevice[i] = drDev[i];

                           drSetDevice["Adresse"] = nAddr;
                           if (m_bNewIfcNr > 0)
                               drSetDevice["Interfacenummer"] = m_bNewIfcNr;

                           if (!String.IsNullOrEmpty(descriptionTXT.Text))
                               drSetDevice["GeraeteBeschreibung"] = descriptionTXT.Text;

                           m_dtDev.Rows.Add(drSetDevice);
                           
                           // Copy item(s)
                           int nNewPid;
                           nNewPid = Convert.ToInt32(m_drPid["LastPid"]);
                           MSIItemDB itemModify = new MSIItemDB(m_CultureString);

                           string szPref;
                           if (noPrefixRBTN.Checked)
                               szPref = "";
                           else if(automRBTN.Checked)
                               szPref = "./";
                           else if (fromItemRBTN.Checked)
                               szPref = "/";
                           else if (prefixinpRBTN.Checked)
                               szPref = prefixTXT.Text;
                           else
                               szPref = descriptionTXT.Text;

                           nNewPid++;
                           // CopyItemsFromClone receives the first free PID, and whatever it
                           // returns is stored as the new LastPid.
                           nNewPid = itemModify.CopyItemsFromClone(m_dt, m_dtItemClone, nNewPid, (UInt16)nAddr, m_bNewIfcNr, szPref);
                           m_drPid["LastPid"] = nNewPid;
                       }
                   }
               }
           }
           catch (Exception ex)
           {
               // Errors from either path are reported here; rows added before the error stay in
               // the tables.
               MESSAGE.Exception(ex.Message);
           }

       }

       /// <summary>
       /// Automatic mode shows the generated prefix read-only, e.g. base "&lt;family&gt;/IFC1" and
       /// address 5 give "&lt;family&gt;/IFC1/ADR05".
       /// </summary>
       private void automRBTN_CheckedChanged(object sender, System.EventArgs e)
       {
           RadioButton rb = (RadioButton)sender;
           if (rb.Checked)
           {
               this.prefixTXT.Visible = true;
               this.prefixTXT.Enabled = false;
               if (this.adrComboB.SelectedIndex >= 0)
               {
                   byte bA = Convert.ToByte(this.adrComboB.Items[this.adrComboB.SelectedIndex]);

                   this.prefixTXT.Text = m_szPrefix + "/ADR" + bA.ToString("00");
               }
           }
       }

       /// <summary>
       /// Shows and unlocks the text box only while this button is checked, so unchecking it hides
       /// the box again.
       /// </summary>
       private void prefixinpRBTN_CheckedChanged(object sender, System.EventArgs e)
       {
           bool bCheck = false;
           if (sender != null)
           {
               if (sender.GetType() == typeof(RadioButton))
               {
                   bCheck = ((RadioButton)sender).Checked;
               }
           }

           this.prefixTXT.Visible = bCheck;
           this.prefixTXT.Enabled = bCheck;
       }

       private void noPrefixRBTN_CheckedChanged(object sender, System.EventArgs e)
       {
           this.prefixTXT.Visible = false;
       }

       /// <summary>
       /// Keeps the displayed automatic prefix in step with the selected address; the other modes
       /// leave the text unchanged.
       /// </summary>
       private void adrComboB_SelectedIndexChanged(object sender, System.EventArgs e)
       {
           if (this.automRBTN.Checked)
           {
               byte bA = Convert.ToByte(this.adrComboB.Items[this.adrComboB.SelectedIndex]);
               this.prefixTXT.Text = m_szPrefix + "/ADR" + bA.ToString("00");
           }
       }

       private void fromItemRBTN_CheckedChanged(object sender, System.EventArgs e)
       {
           this.prefixTXT.Visible = false;
       }

 	}
}
