/*
 * Holds the settings of one item: a name and PID pair, a line color and an error color, plus a
 * hidden unit, decimal count, value, access-rights object and Type. SaveTo writes name, PID and
 * both colors as attributes of one element, and ReadFrom applies them back by attribute name. The
 * other members live in memory only. Itemname and PID forward to the current item object, and
 * Clone goes through the copy constructor, which fills a fresh item through those properties.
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
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class LineItemparam :IUMLtoXML
    {
        /// <summary>
        /// Has no initializer, so it is null until set; the copy constructor copies this reference.
        /// </summary>
        Type m_Type;
        ITEMANDPID m_ItemAndPid =new ITEMANDPID();
        string m_Unit = "°C";
        short m_nNoDecimals = 1;
        object m_Value = 0.0;
        Color m_LineColor = System.Drawing.Color.Green;
        Color m_ErrorColor = System.Drawing.Color.Black;
        /// <summary>
        /// Holds a boxed int 0 by default; the copy constructor hands the same reference to the
        /// copy.
        /// </summary>
        object m_AccessRights = 0;




        /// <summary>
        /// Sets the item to an empty name and PID 0, whatever a new ITEMANDPID starts with.
        /// </summary>
        public LineItemparam(){ 
            m_ItemAndPid.ItemName = "";
            m_ItemAndPid.Pid = 0;
        }

        /// <summary>
        /// Field initializers create a new item first, so name and PID land in the copy's own
        /// object. Decimals, unit, access rights and Type are copied too; both colors and Value
        /// keep their initial values.
        /// </summary>
        public LineItemparam(LineItemparam ip)
        {
            Itemname = ip.Itemname;
            PID = ip.PID;
            NoDecimals = ip.NoDecimals;
            Unit = ip.Unit;
            AccessRights = ip.AccessRights;
            Type = ip.Type;
        }


        [PropertyOrder(0)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITEMNAME_PID", DescriptionId = "ITEMPARAM_DESCR_ITEMNAME_PID")]
        public ITEMANDPID ItemAndPid
        {
            get { return m_ItemAndPid; }
            set { m_ItemAndPid = value; }
        }
      
      
        [PropertyOrder(2)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_STDCOLOR", DescriptionId = "ITEMPARAM_DESCR_STDCOLOR")]
        public Color LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; }
        }

        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ERRORCOLOR", DescriptionId = "ITEMPARAM_DESCR_ERRORCOLOR")]
        [PropertyOrder(3)]
        public Color ErrorColor
        {
            get { return m_ErrorColor; }
            set { m_ErrorColor = value; }
        }

        
        [Browsable(false)]
        public string Itemname
        {
            // Reads through whatever ItemAndPid holds now; if the setter was given null, this and
            // PID throw NullReferenceException.
            get { return m_ItemAndPid.ItemName; }
            set { m_ItemAndPid.ItemName= value; }
        }

 
        [Browsable(false)]
        public int PID
        {
            get { return m_ItemAndPid.Pid; }
            set { m_ItemAndPid.Pid = value; }
        }
        [Browsable(false)]
        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }
        [Browsable(false)]
        public short NoDecimals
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

        [Browsable(false)]
        public object AccessRights
        {
            get { return m_AccessRights; }
            set { m_AccessRights = value; }
        }

        [Browsable(false)]
        public Type Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }


        public  LineItemparam Clone()
        {
            // Gives the same result as the copy constructor, which sets out which members carry
            // over.
            return new LineItemparam(this);
  
        }

        public void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            try
            {
                // A null or empty name falls back to "Itemparam".
                if (!string.IsNullOrEmpty(szStartElementName))
                {
                    x.WriteStartElement(szStartElementName, null);
                }
                else
                {
                    x.WriteStartElement("Itemparam", null);
                }           
                // Only name, PID and the two colors are written here; no reduction mode attribute
                // is produced.
                x.WriteAttributeString("Itemname", m_ItemAndPid.ItemName);
                x.WriteAttributeString("PID", UTILS.ValueToString( m_ItemAndPid.Pid));
                // Colors go out as signed ARGB integers; the default Color.Green becomes -16744448
                // and Color.Black -16777216.
                x.WriteAttributeString("LineColor", m_LineColor.ToArgb().ToString());
                x.WriteAttributeString("ErrorColor", m_ErrorColor.ToArgb().ToString());
                x.WriteEndElement();   
                x.Flush();
            }
            catch (System.Exception ex)
            {
               throw new System.Exception(ex.Message,ex);
            }
        }

        public void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            try
            {
                // The reader must be on the element or one of its attributes; names not listed are
                // skipped and missing ones leave fields unchanged.
                while (x.MoveToNextAttribute())
                {
                    switch (x.Name)
                    {
                        case "Itemname":
                            m_ItemAndPid.ItemName = x.Value;
                            break;

                        case "PID":
                            m_ItemAndPid.Pid =UTILS.ParseForInt( x.Value);
                            break;
                        case "LineColor":
                            // The parsed int is taken as an ARGB value, with alpha in its top
                            // eight bits.
                            m_LineColor = System.Drawing.Color.FromArgb(UTILS.ParseForInt( x.Value));
                            break;
                        case "ErrorColor":
                            m_ErrorColor = System.Drawing.Color.FromArgb(UTILS.ParseForInt(x.Value));
                            break;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any failure, including one from parsing, is rethrown as a plain Exception with
                // the same message and the original as its inner exception.
                throw new System.Exception(ex.Message, ex);
            }
        }
    }
}
