/*
 * Holds how a Line is stroked: pen width, dash style, and the dash and gap lengths used when the
 * style is Custom. Line.Paint reads all four values, and the Line copy constructor copies them one
 * by one. SaveTo stores them as attributes of a single Linestyle element, and ReadFrom reads those
 * attributes back, keeping the current value for any attribute that is missing.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml;
using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// Summary description for Linestyle.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Linestyle : IUMLtoXML
    {
        /// <summary>
        /// Maps the Dashstyle attribute text back to the enum. Unknown text, including null, falls
        /// back to Solid.
        /// </summary>
        public static DashStyle StringToDashStyle(string x)
        {
            switch (x)
            {
                case "Custom":
                    return DashStyle.Custom;
                case "Dash":
                    return DashStyle.Dash;
                case "DashDot":
                    return DashStyle.DashDot;
                case "DashDotDot":
                    return DashStyle.DashDotDot;
                case "Dot":
                    return DashStyle.Dot;
                case "Solid":
                    return DashStyle.Solid;
                default:
                    return DashStyle.Solid;
            }
        }
        /// <summary>
        /// A default-constructed DashStyle is the enum's zero value, which is DashStyle.Solid.
        /// </summary>
        private DashStyle m_DashStyle=new DashStyle();
        private float m_LineLen = 5f;
        private float m_SpaceLen = 2f;
        private float m_PenWidth = 2f;

        public Linestyle()
        {
        }
        [PropertyOrder(0), GlobalizedProperty(CategoryId = "LINESTYLE_OTHERS", DisplayNameId = "LINESTYLE_WIDTH", DescriptionId = "LINESTYLE_DESCR_WIDTH")]
        public float Width
        {
            get { return m_PenWidth; }
            set { m_PenWidth = value; }
        }
        [PropertyOrder(1), GlobalizedProperty(CategoryId = "LINESTYLE_OTHERS", DisplayNameId = "LINESTYLE_STYLE", DescriptionId = "LINESTYLE_DESCR_STYLE")]
        public DashStyle Style
        {
            get { return m_DashStyle; }
            set { m_DashStyle = value; }
        }
        [PropertyOrder(2), GlobalizedProperty(CategoryId = "LINESTYLE_OTHERS", DisplayNameId = "LINESTYLE_LINELEN", DescriptionId = "LINESTYLE_DESCR_LINELEN")]
        public float LineLen
        {
            get { return m_LineLen; }
            set { m_LineLen = value; }
        }
        [PropertyOrder(3), GlobalizedProperty(CategoryId = "LINESTYLE_OTHERS", DisplayNameId = "LINESTYLE_SPACELEN", DescriptionId = "LINESTYLE_DESCR_SPACELEN")]
        public float SpaceLen
        {
            get { return m_SpaceLen; }
            set { m_SpaceLen = value; }
        }

        public void SaveTo( XmlTextWriter x, string szStartElementName )
        {
            x.WriteStartElement("Linestyle", null);
                x.WriteAttributeString("Width", UTILS.ValueToString(m_PenWidth));
                x.WriteAttributeString("Dashstyle", m_DashStyle.ToString());
                x.WriteAttributeString("CustomLine", UTILS.ValueToString(m_LineLen));
                x.WriteAttributeString("CustomSpace", UTILS.ValueToString(m_SpaceLen));
            x.WriteEndElement();

            x.Flush();
        }

        /// <summary>
        /// Only the attributes of the current element are read. The reader is not moved past the
        /// element, so the caller's next Read continues from there. Number formatting both ways
        /// goes through the UTILS helpers.
        /// </summary>
        public void ReadFrom( XmlTextReader x, string szStartElementName )
        {
            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        m_PenWidth = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Dashstyle":
                        m_DashStyle = StringToDashStyle(x.Value);
                        break;
                    case "CustomLine":
                        m_LineLen = UTILS.ParseForFloat(x.Value);
                        break;
                    case "CustomSpace":
                        m_SpaceLen = UTILS.ParseForFloat(x.Value);
                        break;
                }
            }
        }

    }
}
