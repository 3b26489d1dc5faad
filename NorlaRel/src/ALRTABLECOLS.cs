/*
 * Holds the settings of one column: an item with a name and PID, plus a unit, a decimal count, a
 * value and an error color that are hidden from the property grid. SaveTo and ReadFrom round-trip
 * only the item name and PID as attributes of one element. Unit, decimals, value and error color
 * are neither written nor read, so after a load they keep whatever the instance already held.
 * Clone gives a copy whose item object is separate from the source's.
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
    public class ALRTABLECOLS : IUMLtoXML
    {
        /// <summary>
        /// Created per instance, but the Item setter can put in an object that the caller still
        /// holds, so two columns can end up sharing one item that way.
        /// </summary>
        ITEMANDPID m_Item = new ITEMANDPID();
        string m_Unit = "°C";
        short m_nNoDecimals = 1;
        object m_Value = 0.0;
        Color m_ErrorColor = System.Drawing.Color.Black;


        public ALRTABLECOLS()
        {
        }
        /// <summary>
        /// A copy with its own item, so changing the item of one column does not change the other.
        /// </summary>
        public ALRTABLECOLS Clone()
        {
            // The member-wise copy carries over unit, decimals, error color and the same Value
            // reference; only the item needs a fresh object.
            ALRTABLECOLS c = (ALRTABLECOLS)MemberwiseClone();
            c.m_Item = new ITEMANDPID();
            c.m_Item.ItemName = m_Item.ItemName;
            c.m_Item.Pid = m_Item.Pid;
            return c;
        }
        public void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            try
            {
                // A null namespace writes the element unqualified; it holds attributes only and is
                // closed at once, so the writer is back at the parent level afterwards.
                x.WriteStartElement(szStartElementName, null);
                x.WriteAttributeString("Itemname", m_Item.ItemName);
                x.WriteAttributeString("PID", UTILS.ValueToString( m_Item.Pid ));
                x.WriteEndElement();   
                x.Flush();
            }
            catch (System.Exception ex)
            {
               // Any writer failure is rethrown as a plain Exception with the same message and the
               // original as its inner exception.
               throw new System.Exception(ex.Message, ex);
            }
        }

        public void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            try
            {
               
                // The reader must be on the element or one of its attributes; each call steps to
                // the next attribute, attribute order does not matter, and names other than these
                // two are skipped.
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
                       
                    }
                }

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message, ex);
            }
        }

        [PropertyOrder(0)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITAMANDPID", DescriptionId = "ITEMPARAM_DESCR_ITAMANDPID")]
        public ITEMANDPID Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }

        [Browsable(false)]
        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        [Browsable(false)]
        public Int16 NoDecimals
        {
            get { return m_nNoDecimals; }
            set { m_nNoDecimals = value; }
        }

        [Browsable(false)]
        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
