/*
 * Shows a read-only grid of properties for the items of an OPC DA subscription. A caller builds
 * the form with resources and configuration, then calls the subscription overload of ShowDialog;
 * that queries the server for a fixed list of properties per item, adds one grid row for each item
 * whose query succeeded, and opens the dialog modally. Two helpers turn the raw access-rights and
 * data-type values into display text. The resources object supplies the header captions and
 * access-rights labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;
using Opc.Da;

namespace GALMEVIA
{
    internal class ShowItemPropertyForm : Form
    {
        /// <summary>
        /// Designer container; Dispose releases it only when disposing is true and it was created.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Grid that receives the property table; the designer sizes it to 9 rows, and the
        /// subscription overload of ShowDialog resets it to a header row plus one row per item.
        /// </summary>
        internal C1.Win.C1FlexGrid.C1FlexGrid C1FG;

        /// <summary>
        /// Source of localized header captions and access-rights labels, and the object that
        /// applies texts to this form in the constructor.
        /// </summary>
        private PELRAVELResources m_Res;

        private MSICONFIGSTRUCT m_ConfigData;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowItemPropertyForm));
            this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
            this.SuspendLayout();
            // 
            // C1FG
            // 
            this.C1FG.ColumnInfo = resources.GetString("C1FG.ColumnInfo");
            this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1FG.ExtendLastCol = true;
            this.C1FG.Location = new System.Drawing.Point(0, 0);
            this.C1FG.Name = "C1FG";
            this.C1FG.Rows.Count = 9;
            this.C1FG.Rows.DefaultSize = 17;
            this.C1FG.Size = new System.Drawing.Size(889, 273);
            this.C1FG.TabIndex = 3;
            // 
            // ShowItemPropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(889, 273);
            this.Controls.Add(this.C1FG);
            this.Name = "ShowItemPropertyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "Res=ITEMPROPFRM";
            this.Text = "Item Property";
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
            this.ResumeLayout(false);

        }

        private string m_CultureString = "de";
        /// <summary>
        /// InitializeComponent must run before the form is handed to the resources object, so the
        /// controls exist when their texts are applied.
        /// </summary>
        internal ShowItemPropertyForm(string CultureString, MSICONFIGSTRUCT ConfigData, PELRAVELResources Res)
        {
            InitializeComponent();
            m_CultureString = CultureString;
            m_ConfigData = ConfigData;
            m_Res = Res;
            m_Res.ChangeTextInForm(this);
        }

        internal DialogResult ShowDialog(Opc.Da.Subscription subscription)
        {
            // The cast assumes the subscription belongs to a DA server; the name of that server
            // decides which property list is requested.
            Opc.Da.Server serverSubscription = (Opc.Da.Server)subscription.Server;
            bool isAEServer = false;
            ItemPropertyCollection[] ipisCollection = null;
            // Upper-casing the name makes the match case-insensitive; only these servers are asked
            // for the extra history-group property as a ninth entry.
            if (serverSubscription.Name.ToUpper().IndexOf("PELRAVEL.MSIOPCSERVER") != -1)
            {
                //----create property idlist for item otherwise the is some property(hisgroup) missing
                ipisCollection = serverSubscription.GetProperties(subscription.Items, new PropertyID[]
					{
						Opc.Da.Property.DESCRIPTION,
						Opc.Da.Property.DATATYPE,
						Opc.Da.Property.QUALITY,
						Opc.Da.Property.VALUE,
						Opc.Da.Property.LOWEU,
						Opc.Da.Property.HIGHEU,
						Opc.Da.Property.ACCESSRIGHTS,
						Opc.Da.Property.SCANRATE,
						Opc.Da.Property.HISGROUP
					}, true);
                isAEServer = true;
            }
            else
            {
                // Same list without the history group, so each result here has eight entries and
                // index 8 must never be read for these servers.
                ipisCollection = serverSubscription.GetProperties(subscription.Items, new PropertyID[]
					{
						Opc.Da.Property.DESCRIPTION,
						Opc.Da.Property.DATATYPE,
						Opc.Da.Property.QUALITY,
						Opc.Da.Property.VALUE,
						Opc.Da.Property.LOWEU,
						Opc.Da.Property.HIGHEU,
						Opc.Da.Property.ACCESSRIGHTS,
						Opc.Da.Property.SCANRATE
					}, true);
            }
            // With no results the dialog still opens, but the grid keeps its designer layout and
            // no item rows are added.
            if (ipisCollection == null || ipisCollection.Length == 0)
            {
                return ShowDialog();
            }
            // Eleven columns: item name, the nine property columns and a final column for the
            // overall result of the item.
            C1FG.Cols.Count = 11;
            C1FG.Rows.Count = 1;
            C1FG[0, 0] = m_Res.GetString("NAME");
            C1FG[0, 1] = m_Res.GetString("DESCR");
            C1FG[0, 2] = m_Res.GetString("DATENTYP");
            C1FG[0, 3] = m_Res.GetString("QUALITY");
            C1FG[0, 4] = m_Res.GetString("MEASVAL");
            C1FG[0, 5] = m_Res.GetString("LOWSCALE");
            C1FG[0, 6] = m_Res.GetString("HIGHSCALE");
            C1FG[0, 7] = m_Res.GetString("ACCESSRIGHTS");
            C1FG[0, 8] = m_Res.GetString("INTV");
            C1FG[0, 9] = m_Res.GetString("HISGROUP");
            C1FG[0, 10] = m_Res.GetString("RESULTID");
            // kc counts the data rows added so far; because the header sits in row 0, kc is also
            // the index of the newest row.
            int kc = 0;
            // Both lengths bound the loop, so a result array longer than the item list cannot
            // index past the items.
            for (int i = 0; i < ipisCollection.Length && i < subscription.Items.Length; i++)
            {
                // Items with no property entries or a failed result get no row, so grid rows need
                // not line up with item positions; for example, with three items where the second
                // fails, its neighbours land in rows 1 and 2 and the grid has three rows.
                if (ipisCollection[i].Count > 0)
                {
                    Opc.ResultID rslt = ipisCollection[i].ResultID;
                    if (rslt.Succeeded())
                    {
                        C1FG.Rows.Count = C1FG.Rows.Count + 1;
                        kc = kc + 1;
                        //--------show the item-id------------
                        C1FG[kc, 0] = subscription.Items[i].ItemName;
                        // Each entry is read by position in the requested list, so index 0 is
                        // DESCRIPTION, 1 DATATYPE and so on; a cell is written only when the value
                        // is not null and its own result is exactly S_OK, and otherwise it stays
                        // empty.
                        if (ipisCollection[i][0].Value != null && ipisCollection[i][0].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 1] = ipisCollection[i][0].Value;
                        }
                        if (ipisCollection[i][1].Value != null && ipisCollection[i][1].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 2] = GetCanonialtypeString(ipisCollection[i][1].Value);
                        }
                        if (ipisCollection[i][2].Value != null && ipisCollection[i][2].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 3] = ipisCollection[i][2].Value;
                        }
                        if (ipisCollection[i][3].Value != null && ipisCollection[i][3].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 4] = ipisCollection[i][3].Value;
                        }
                        if (ipisCollection[i][4].Value != null && ipisCollection[i][4].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 5] = ipisCollection[i][4].Value;
                        }
                        if (ipisCollection[i][5].Value != null && ipisCollection[i][5].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 6] = ipisCollection[i][5].Value;
                        }
                        if (ipisCollection[i][6].Value != null && ipisCollection[i][6].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 7] = GetAccessrightString(ipisCollection[i][6].Value);
                        }
                        if (ipisCollection[i][7].Value != null && ipisCollection[i][7].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 8] = ipisCollection[i][7].Value;
                        }
                        // isAEServer is checked first, so the ninth entry is only read when it was
                        // requested; for other servers the history-group cell stays empty.
                        if (isAEServer && ipisCollection[i][8].Value != null && ipisCollection[i][8].ResultID == Opc.ResultID.S_OK)
                        {
                            C1FG[kc, 9] = ipisCollection[i][8].Value;
                        }
                        // The overall result of the item is always written, even when some single
                        // properties were left empty.
                        C1FG[kc, 10] = ipisCollection[i].ResultID.ToString();
                    }
                }
            }
            // Columns are sized to the filled content before the modal dialog opens.
            C1FG.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;
            C1FG.AutoSizeCols();
            return ShowDialog();
        }
        private string GetAccessrightString(object access)
        {
            // Values that are not the access-rights enum, for example a plain number from the
            // server, are shown by their own string form.
            if (access.GetType() != typeof(Opc.Da.accessRights))
            {
                return access.ToString();
            }
            Opc.Da.accessRights ar = (Opc.Da.accessRights)access;
            switch (ar)
            {
                case Opc.Da.accessRights.readable:
                    return (m_Res.GetString("READ"));
                case Opc.Da.accessRights.writable:
                    return (m_Res.GetString("WRITE"));
                case Opc.Da.accessRights.readWritable:
                    return (m_Res.GetString("READ_WRITE"));
                // Any enum value other than the three mapped ones falls back to the enum's name or
                // number.
                default:
                    return (access.ToString());
            }
        }

        private string GetCanonialtypeString(object TypeObject)
        {
            // Expects the DATATYPE value to be a System.Type; for an array type the type code
            // comes from its element type.
            Type vartype = (Type)TypeObject;
            // For example, typeof(int[]) yields Int32 here and, through the array branch, the text
            // ARR_VT_I4, while typeof(int) yields VT_I4.
            TypeCode tc = Type.GetTypeCode(vartype.IsArray ? vartype.GetElementType() : (Type)vartype);
            switch (vartype.IsArray)
            {
                case false:
                    //--------not array-------------------
                    switch (tc)
                    {
                        case TypeCode.SByte:
                            return ("VT_I1");
                        case TypeCode.Byte:
                            return ("VT_UI1");
                        case TypeCode.Int16:
                            return ("VT_I2");
                        case TypeCode.UInt16:
                            return ("VT_UI2");
                        case TypeCode.Int32:
                            return ("VT_I4");
                        case TypeCode.UInt32:
                            return ("VT_UI4");
                        case TypeCode.Int64:
                            return ("VT_I8");
                        case TypeCode.UInt64:
                            return ("VT_UI8");
                        case TypeCode.Single:
                            return ("VT_R4");
                        case TypeCode.Double:
                            return ("VT_R8");
                        case TypeCode.Decimal:
                            return ("DECIMAL");
                        case TypeCode.String:
                            return ("VT_BSTR");
                        case TypeCode.Boolean:
                            return ("VT_BOOL");
                        case TypeCode.DateTime:
                            return ("DATETIME");
                        // Object covers every type that is not a primitive, string, decimal or
                        // DateTime, so such types are all shown as VT_EMPTY.
                        case TypeCode.Object:
                            return ("VT_EMPTY");
                    }
                    break;
                case true:
                    //--------array-------------------
                    switch (tc)
                    {
                        // Signed and unsigned byte arrays get a BINARY prefix, unlike the other
                        // array types.
                        case TypeCode.SByte:
                            return ("BINARY (ARR_VT_I1)");
                        case TypeCode.Byte:
                            return ("BINARY (ARR_VT_UI1)");
                        case TypeCode.Int16:
                            return ("ARR_VT_I2");
                        case TypeCode.UInt16:
                            return ("ARR_VT_UI2");
                        case TypeCode.Int32:
                            return ("ARR_VT_I4");
                        case TypeCode.UInt32:
                            return ("ARR_VT_UI4");
                        case TypeCode.Int64:
                            return ("ARR_VT_I8");
                        case TypeCode.UInt64:
                            return ("ARR_VT_UI8");
                        case TypeCode.Single:
                            return ("ARR_VT_R4");
                        case TypeCode.Double:
                            return ("ARR_VT_R8");
                        case TypeCode.Decimal:
                            return ("ARR_DECIMAL");
                        case TypeCode.String:
                            return ("ARR_VT_BSTR");
                        case TypeCode.Boolean:
                            return ("ARR_VT_BOOL");
                        case TypeCode.DateTime:
                            return ("ARR_DATETIME");
                        case TypeCode.Object:
                            return ("ARR_VT_EMPTY");
                    }
                    break;
            }
            // Type codes with no case, such as Char, DBNull or Empty, leave both switches by break
            // and show the full type name, for example System.Char.
            return (vartype.ToString());
        }
    }
}
