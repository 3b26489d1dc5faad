/*
 * Keeps the settings of one column: an item with name, PID and reduction mode, flags for showing
 * name, date, value and quality, two header texts, a decimal count and an error color. SaveTo
 * writes all of these as attributes of one element, and ReadFrom applies them back by attribute
 * name. The two must therefore agree on names and text formats. Unit and Value are neither written
 * nor read. Clone copies every field member-wise and then gives the copy its own item object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using TordeVel;



namespace NorlaRel
{
    [Serializable]
    [Localizable(true)]
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class HISTABLECOLS : IUMLtoXML
    {
        /// <summary>
        /// Besides name and PID this item carries a reduction mode, which Clone, SaveTo and
        /// ReadFrom each handle by hand.
        /// </summary>
        HISITEMANDPID m_Item = new HISITEMANDPID();
        bool m_bShowName = true;
        /// <summary>
        /// This and m_QualityHeader have no initializer, so both are null until they are set or
        /// read back.
        /// </summary>
        string m_ValueHeader;
        bool m_bShowValue = true;
        string m_QualityHeader;
        bool m_bShowQuality = true;
        bool m_bShowDate = true ;
        string m_Unit = "°C";
        short m_nNoDecimals = 1;
        object m_Value = 0.0;
        Color m_ErrorColor = System.Drawing.Color.Black;


        public HISTABLECOLS()
        {
        }
        /// <summary>
        /// A copy with its own item, so changing the item of one column does not change the other.
        /// </summary>
        public HISTABLECOLS Clone()
        {
            HISTABLECOLS c = (HISTABLECOLS)MemberwiseClone();
            c.m_Item = new HISITEMANDPID();
            c.m_Item.ItemName = m_Item.ItemName;
            c.m_Item.Pid = m_Item.Pid;
            // Without this line the copy's item would hold only the reduction mode a new
            // HISITEMANDPID starts with.
            c.m_Item.ReductionMode = m_Item.ReductionMode;
            return c;
        }
        public void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            try
            {
                x.WriteStartElement(szStartElementName, null);
                x.WriteAttributeString("Itemname", m_Item.ItemName);
                x.WriteAttributeString("PID", UTILS.ValueToString(m_Item.Pid));
                // Enum ToString gives the member name, which is the form Enum.Parse in ReadFrom
                // expects back.
                x.WriteAttributeString("ValMode", m_Item.ReductionMode.ToString());
                // bool.ToString gives "True" or "False"; ReadFrom compares against exactly that
                // text.
                x.WriteAttributeString("ShowName", m_bShowName.ToString());
                x.WriteAttributeString("ShowDate", m_bShowDate.ToString());
                x.WriteAttributeString("ShowValue", m_bShowValue.ToString());
                x.WriteAttributeString("ValueHeader", m_ValueHeader);
                x.WriteAttributeString("ShowQuality", m_bShowQuality.ToString());
                // Read back with Int16.Parse, so the stored value must stay within -32768 to
                // 32767.
                x.WriteAttributeString("Decimals", NoDecimals.ToString());
                x.WriteAttributeString("QualityHeader", m_QualityHeader);
                // Stored as the signed 32-bit ARGB value; the default Color.Black (alpha 255, red,
                // green and blue 0) is written as -16777216, and FromArgb rebuilds it on load.
                x.WriteAttributeString("ErrorColor", m_ErrorColor.ToArgb().ToString());

                x.WriteEndElement();   
                x.Flush();
            }
            catch (System.Exception ex)
            {
               throw new System.Exception(ex.Message, ex);
            }
        }

        public void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            try
            {
               
                // Only attributes present on the element are applied; a missing one leaves its
                // field as it was, so loading into a used instance keeps the old values for it.
                while (x.MoveToNextAttribute())
                {
                    switch (x.Name)
                    {
                        case "Itemname":
                            m_Item.ItemName = x.Value;
                            break;

                        case "PID":
                            m_Item.Pid = UTILS.ParseForInt(x.Value);
                            break;
                        case "ValMode":
                            // Enum.Parse throws on a name that is not a REDUCTIONMODE member; the
                            // catch below then ends the read, and attributes after this one are
                            // not applied.
                            m_Item.ReductionMode=( REDUCTIONMODE) Enum.Parse(typeof( REDUCTIONMODE), x.Value);
                            break;
                        case "ShowDate":
                            // Any text other than true.ToString(), which is "True", gives false;
                            // "true" in lower case or "1" are read as false.
                            m_bShowDate = x.Value == (true.ToString()) ? true : false;
                            break;
                        case "ShowName":
                            m_bShowName = x.Value == (true.ToString()) ? true : false;
                            break;
                        case "ShowValue":
                            m_bShowValue = x.Value == (true.ToString()) ? true : false;
                            break;
                        case "ValueHeader":
                            m_ValueHeader = x.Value;
                            break;
                        case "ShowQuality":
                            m_bShowQuality = x.Value == (true.ToString()) ? true : false;
                            break;
                        case "Decimals":
                            // Int16.Parse throws on text that is not a number or on one outside
                            // the short range, such as 40000.
                            this.NoDecimals = Int16.Parse(x.Value);
                            break;
                        case "QualityHeader":
                            m_QualityHeader = x.Value;
                            break;
                        case "ErrorColor":
                            // The parsed int is taken as an ARGB value, with alpha in its top
                            // eight bits.
                            m_ErrorColor = System.Drawing.Color.FromArgb( UTILS.ParseForInt(x.Value));
                            break;
                    }
                }

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// The setter stores the given reference, so the column and the caller share that item
        /// until Clone makes a separate one.
        /// </summary>
        [PropertyOrder(0)]
   [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITAMANDPID", DescriptionId = "ITEMPARAM_DESCR_ITAMANDPID")]
        public HISITEMANDPID Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }

        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_SHOWDATE", DescriptionId = "ITEMPARAM_DESCR_SHOWDATE")]
        [PropertyOrder(1)]
        public bool ShowDATE
        {
            get { return m_bShowDate; }
            set { m_bShowDate = value; }
        }

        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_SHOWNAME", DescriptionId = "ITEMPARAM_DESCR_SHOWNAME")]
        [PropertyOrder(2)]
        public bool ShowName
        {
            get { return m_bShowName; }
            set { m_bShowName = value; }
        }
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_SHOWVALUE", DescriptionId = "ITEMPARAM_DESCR_SHOWVALUE")]
        [PropertyOrder(3)]
        public bool ShowValue
        {
            get { return m_bShowValue; }
            set { m_bShowValue = value; }
        }


        [PropertyOrder(4)]
        [GlobalizedProperty(DisplayNameId = "VALUE_HEADER", DescriptionId = "VALUE_DESCR_HEADER")]
        public string ValueHeader
        {
            get { return m_ValueHeader; }
            set { m_ValueHeader = value; }
        }

        [GlobalizedProperty(DisplayNameId = "SHOW_QUALITY", DescriptionId = "SHOW_DESCR_QUALITY")]
        [PropertyOrder(5)]
        public bool ShowQUALITY
        {
            get { return m_bShowQuality; }
            set { m_bShowQuality = value; }
        }
        [PropertyOrder(6)]
        [GlobalizedProperty(DisplayNameId = "QUALITY_HEADER", DescriptionId = "QUALITY_DESCR_HEADER")]
        public string QualityHeader
        {
            get { return m_QualityHeader; }
            set { m_QualityHeader = value; }
        }




        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ERRORCOLOR", DescriptionId = "ITEMPARAM_DESCR_ERRORCOLOR")]
        [PropertyOrder(7)]
        public Color ErrorColor
        {
            get { return m_ErrorColor; }
            set { m_ErrorColor = value; }
        }

        [PropertyOrder(8)]
        [GlobalizedProperty(DisplayNameId = "DECIMALS", DescriptionId = "DECIMALS_INFO")]
        public short NoDecimals
        {
            get { return m_nNoDecimals; }
            set { m_nNoDecimals = value; }
        }
        /// <summary>
        /// Hidden from the grid and not persisted, so after ReadFrom it still holds "°C" unless set
        /// in code.
        /// </summary>
        [Browsable(false)]
        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        [Browsable(false)]
        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
