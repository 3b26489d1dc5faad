using System.Drawing.Drawing2D;
using System.Xml;

namespace NorlaRel
{
    /// <summary>
    /// An element read back should be given the same start element name it was saved under.
    /// </summary>
    public interface IUMLtoXML
    { 
                     
        //speichert in ein XML Node         
        void SaveTo(XmlTextWriter x, string szStartElementName);
        //liest aus eine XML node 
        void ReadFrom(XmlTextReader x, string szStartElementName);
                        
    }
}
