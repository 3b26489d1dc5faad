/*
 * Holds the settings of one item: an item with name, PID and reduction mode, a line color, an
 * error color, and a hidden unit, decimal count and value. SaveTo writes the item fields and both
 * colors as attributes of one element, and ReadFrom applies them back by attribute name. Unit,
 * decimals and value live in memory only. The Itemname and PID properties reach into the current
 * item object, and the copy constructor behind Clone fills a fresh item through them.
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
    public class HisLineItemparam : IUMLtoXML
    {

        /// <summary>
        /// The ItemAndPid setter can replace this object; Itemname and PID always act on whichever
        /// object is here at that moment.
        /// </summary>
        HISITEMANDPID m_ItemAndPid = new HISITEMANDPID();
        string m_Unit = "°C";
        short m_nNoDecimals = 1;
        object m_Value = 0.0;
        Color m_LineColor = System.Drawing.Color.Green;
        Color m_ErrorColor = System.Drawing.Color.Black;




        /// <summary>
        /// Sets the item to an empty name and PID 0, whatever a new HISITEMANDPID starts with.
        /// </summary>
        public HisLineItemparam(){ 
            m_ItemAndPid.ItemName = "";
            m_ItemAndPid.Pid = 0;
        }

        /// <summary>
        /// Field initializers build a new item before this body runs, so the copy never shares the
        /// source's item. Only name, PID, decimals and unit are carried over; reduction mode, both
        /// colors and Value start from their initial values.
        /// </summary>
        public HisLineItemparam(HisLineItemparam ip)
        {
            Itemname = ip.Itemname;
            PID = ip.PID;
            NoDecimals = ip.NoDecimals;
            Unit = ip.Unit;
        }


        [PropertyOrder(0)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITEMNAME_PID", DescriptionId = "ITEMPARAM_DESCR_ITEMNAME_PID")]
        public HISITEMANDPID ItemAndPid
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
            // If the ItemAndPid setter was given null, this and PID throw NullReferenceException.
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

        public HisLineItemparam Clone()
        {
            return new HisLineItemparam(this);
  
        }

        public void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            try
            {
                // A null or empty name falls back to "Itemparam", so the element always gets a
                // name.
                if (!string.IsNullOrEmpty(szStartElementName))
                {
                    x.WriteStartElement(szStartElementName, null);
                }
                else
                {
                    x.WriteStartElement("Itemparam", null);
                }           
                x.WriteAttributeString("Itemname", m_ItemAndPid.ItemName);
                x.WriteAttributeString("PID", UTILS.ValueToString( m_ItemAndPid.Pid));
                // The reduction mode goes out as its enum member name, which Enum.Parse matches on
                // load.
                x.WriteAttributeString("ValMode", m_ItemAndPid.ReductionMode.ToString());
                // Colors go out as signed ARGB integers; the default Color.Green (alpha 255, red
                // 0, green 128, blue 0) is written as -16744448.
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
                // The reader must be on the element or one of its attributes; unlisted names are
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
                        case "ValMode":
                            // An unknown member name throws here; the catch below then ends the
                            // read, so later attributes are not applied.
                            m_ItemAndPid.ReductionMode = (REDUCTIONMODE)Enum.Parse(typeof(REDUCTIONMODE), x.Value); 
                            break;
                        case "LineColor":
                            m_LineColor = System.Drawing.Color.FromArgb(UTILS.ParseForInt( x.Value));
                            break;
                        case "ErrorColor":
                            // Treated like LineColor: the parsed int is used as an ARGB value.
                            m_ErrorColor = System.Drawing.Color.FromArgb(UTILS.ParseForInt(x.Value));
                            break;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Failures are rethrown as a plain Exception that keeps the message and wraps the
                // original.
                throw new System.Exception(ex.Message, ex);
            }
        }
    }
}
