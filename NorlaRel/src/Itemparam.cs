/*
 * Holds the display settings for one process item and writes a subset of them to XML and reads it
 * back. The settings are an item name and integer id, name, value and unit visibility flags, six
 * state colors, a unit, a decimal count, a low and high range, a value, access rights and a Type.
 * Item name and id both live in the single m_ItemAndPid field, which ItemAndPid, Itemname and PID
 * all read and write. The copy constructor and Clone duplicate most settings. SaveTo and ReadFrom
 * persist only the item name, id, the flags, the unit and the colors.
 */
using System;
using System.ComponentModel;
using TordeVel;

namespace NorlaRel
{
    [TypeConverterAttribute(typeof(TordeVel.PropertiesDeluxeTypeConverter))]
    public class Itemparam : IUMLtoXML
    {
        #region === contructors ===
        //==============================================
        public Itemparam()
        {
            // The field initializer has already created m_ItemAndPid before this body runs, so the
            // body only resets its two members to an empty name and id 0.
            m_ItemAndPid.ItemName = "";
            m_ItemAndPid.Pid = 0;
        }
        //==============================================
        public Itemparam(Itemparam ip)
        {
            // Copies property by property; a null ip throws NullReferenceException here. Value is
            // not among the copied members, so a copy starts with the default boxed 0.0.
            ShowName = ip.ShowName;
            ShowUnit = ip.ShowUnit;
            ShowValue = ip.ShowValue;

            // Name and id are copied as two values rather than by assigning ItemAndPid, so this
            // instance keeps its own m_ItemAndPid.
            Itemname = ip.Itemname;
            PID = ip.PID;

            NoDecimals = ip.NoDecimals;
            LowEU = ip.LowEU;
            HighEU = ip.HighEU;
            Unit = ip.Unit;

            HiColor = ip.HiColor;
            HiHiColor = ip.HiHiColor;
            LoColor = ip.LoColor;
            LoLoColor = ip.LoLoColor;
            StdColor = ip.StdColor;
            ErrorColor = ip.ErrorColor;

            // AccessRights and Type are object references, so the copy refers to the same
            // instances as ip.
            AccessRights = ip.AccessRights;
            Type = ip.Type;

        }
        #endregion
        #region === properties ===
        //==============================================
        /// <summary>
        /// ItemAndPid
        /// </summary>
        [PropertyOrder(0)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_ITEMNAME_PID", DescriptionId = "ITEMPARAM_DESCR_ITEMNAME_PID")]
        public ITEMANDPID ItemAndPid
        {
            // Returns the same field that Itemname and PID work on, so a change through either
            // path is visible through the other.
            get { return m_ItemAndPid; }
            set { m_ItemAndPid = value; }
        }

        //===============================================
        private bool m_bShowName = true;
        /// <summary>
        /// bShowName
        /// </summary>
        [PropertyOrder(1)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_SHOWNAME", DescriptionId = "ITEMPARAM_DESCR_SHOWNAME")]
        public bool ShowName
        {
            get { return m_bShowName; }
            set { m_bShowName = value; }
        }

        //===============================================
        private bool m_bShowValue = true;
        /// <summary>
        /// bShowValue
        /// </summary>
        [PropertyOrder(2)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_SHOWVALUE", DescriptionId = "ITEMPARAM_DESCR_SHOWVALUE")]
        public bool ShowValue
        {
            get { return m_bShowValue; }
            set { m_bShowValue = value; }
        }

        //===============================================
        private bool m_bShowUnit = true;
        /// <summary>
        /// bShowUnit
        /// </summary>
        [PropertyOrder(3)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_SHOWUNIT", DescriptionId = "ITEMPARAM_DESCR_SHOWUNIT")]
        public bool ShowUnit
        {
            get { return m_bShowUnit; }
            set { m_bShowUnit = value; }
        }

        //===============================================
        private System.Drawing.Color m_StdColor = System.Drawing.Color.Green;
        /// <summary>
        /// StdColor
        /// </summary>
        [PropertyOrder(4)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_STDCOLOR", DescriptionId = "ITEMPARAM_DESCR_STDCOLOR")]
        public System.Drawing.Color StdColor
        {
            // Color defaults are Green for standard, LightBlue for low, Blue for low-low, Salmon
            // for high, Red for high-high and Black for error. An instance keeps these when
            // ReadFrom finds no matching attribute.
            get { return m_StdColor; }
            set { m_StdColor = value; }
        }
        //===============================================
        private System.Drawing.Color m_LoColor = System.Drawing.Color.LightBlue;
        /// <summary>
        /// LoColor
        /// </summary>
        [PropertyOrder(5)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_LOCOLOR", DescriptionId = "ITEMPARAM_DESCR_LOCOLOR")]
        public System.Drawing.Color LoColor
        {
            get { return m_LoColor; }
            set { m_LoColor = value; }
        }

        //===============================================
        private System.Drawing.Color m_LoLoColor = System.Drawing.Color.Blue;
        /// <summary>
        /// LoLoColor
        /// </summary>
        [PropertyOrder(6)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_LOLOCOLOR", DescriptionId = "ITEMPARAM_DESCR_LOLOCOLOR")]
        public System.Drawing.Color LoLoColor
        {
            get { return m_LoLoColor; }
            set { m_LoLoColor = value; }
        }

        //===============================================
        private System.Drawing.Color m_HiColor = System.Drawing.Color.Salmon;
        /// <summary>
        /// HiColor
        /// </summary>
        [PropertyOrder(7)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_HICOLOR", DescriptionId = "ITEMPARAM_DESCR_HICOLOR")]
        public System.Drawing.Color HiColor
        {
            get { return m_HiColor; }
            set { m_HiColor = value; }
        }

        //===============================================
        private System.Drawing.Color m_HiHiColor = System.Drawing.Color.Red;
        /// <summary>
        /// HiHiColor
        /// </summary>
        [PropertyOrder(8)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_HIHICOLOR", DescriptionId = "ITEMPARAM_DESCR_HIHICOLOR")]
        public System.Drawing.Color HiHiColor
        {
            get { return m_HiHiColor; }
            set { m_HiHiColor = value; }
        }

        //===============================================
        private System.Drawing.Color m_ErrorColor = System.Drawing.Color.Black;
        /// <summary>
        /// ErrorColor
        /// </summary>
        [PropertyOrder(9)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_ERRORCOLOR", DescriptionId = "ITEMPARAM_DESCR_ERRORCOLOR")]
        public System.Drawing.Color ErrorColor
        {
            get { return m_ErrorColor; }
            set { m_ErrorColor = value; }
        }
        //===============================================
        private ITEMANDPID m_ItemAndPid = new ITEMANDPID();
        /// <summary>
        /// Itemname
        /// </summary>
        [Browsable(false)]
        public string Itemname
        {
            // Reads and writes the name inside m_ItemAndPid; it is hidden from browsing, and
            // ItemAndPid is the browsable entry for the same data.
            get { return m_ItemAndPid.ItemName; }
            set { m_ItemAndPid.ItemName = value; }
        }

        //===============================================
        /// <summary>
        /// PID
        /// </summary>
        [Browsable(false)]
        public int PID
        {
            get { return m_ItemAndPid.Pid; }
            set { m_ItemAndPid.Pid = value; }
        }

        //===============================================
        private string m_Unit = "°C";
        /// <summary>
        /// Unit
        /// </summary>
        [Browsable(false)]
        public string Unit
        {
            // Defaults to "°C"; this is the only text setting besides the item name that SaveTo
            // writes.
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        //===============================================
        private short m_nNoDecimals = 1;
        /// <summary>
        /// NoDecimals
        /// </summary>
        [Browsable(false)]
        public short NoDecimals
        {
            // Defaults to 1 and is not written by SaveTo. After a load it keeps whatever value it
            // held before ReadFrom.
            get { return m_nNoDecimals; }
            set { m_nNoDecimals = value; }
        }

        //===============================================
        private double m_Scale0;
        /// <summary>
        /// LowEU
        /// </summary>
        [Browsable(false)]
        public double LowEU
        {
            // LowEU and HighEU default to 0 and 100. Neither is persisted; only the copy
            // constructor carries them over.
            get { return m_Scale0; }
            set { m_Scale0 = value; }
        }

        //===============================================
        private double m_Scale100 = 100;
        /// <summary>
        /// HighEU
        /// </summary>
        [Browsable(false)]
        public double HighEU
        {
            get { return m_Scale100; }
            set { m_Scale100 = value; }
        }

        //===============================================
        private object m_Value = 0.0;
        /// <summary>
        /// Value
        /// </summary>
        [Browsable(false)]
        public object Value
        {
            // Starts as a boxed double 0.0. It is neither copied by the copy constructor nor
            // persisted.
            get { return m_Value; }
            set { m_Value = value; }
        }

        //===============================================
        private object m_AccessRights = 0;
        /// <summary>
        /// AccessRights
        /// </summary>
        [Browsable(false)]
        public object AccessRights
        {
            // Starts as a boxed int 0.
            get { return m_AccessRights; }
            set { m_AccessRights = value; }
        }

        //===============================================
        private Type m_Type;
        /// <summary>
        /// Type
        /// </summary>
        [Browsable(false)]
        public Type Type
        {
            // Null until set.
            get { return m_Type; }
            set { m_Type = value; }
        }


        #endregion
        #region === clone ===
        //==============================================
        public Itemparam Clone()
        {
            // Goes through the copy constructor, so the clone gets exactly the members that
            // constructor copies.
            return new Itemparam(this);
        }
        #endregion
        #region === Serialize UML ===
        //***********************************************
        public void SaveTo(System.Xml.XmlTextWriter x, string szStartElementName)
        {
            try
            {
                // Writes one element named Itemparam with all settings as attributes. The writer
                // must be positioned where an element may start.
                x.WriteStartElement("Itemparam");

                x.WriteAttributeString("Itemname", m_ItemAndPid.ItemName);
                // The id is formatted with UTILS.ValueToString, and ReadFrom parses it back with
                // UTILS.ParseForInt.
                x.WriteAttributeString("PID", UTILS.ValueToString(m_ItemAndPid.Pid));

                // bool.ToString gives "True" or "False", which ReadFrom compares against
                // true.ToString().
                x.WriteAttributeString("ShowName", m_bShowName.ToString());
                x.WriteAttributeString("ShowValue", m_bShowValue.ToString());
                x.WriteAttributeString("ShowUnit", m_bShowUnit.ToString());

                x.WriteAttributeString("Unit", m_Unit);
                // Each color is stored as its signed 32-bit ARGB value in decimal. For example,
                // Color.Red becomes "-65536", and ReadFrom restores it with
                // Color.FromArgb(-65536). The result has the same ARGB value but is not a named
                // color.
                x.WriteAttributeString("StdColor", m_StdColor.ToArgb().ToString());
                x.WriteAttributeString("LoColor", m_LoColor.ToArgb().ToString());
                x.WriteAttributeString("LoLoColor", m_LoLoColor.ToArgb().ToString());
                x.WriteAttributeString("HiColor", m_HiColor.ToArgb().ToString());
                x.WriteAttributeString("HiHiColor", m_HiHiColor.ToArgb().ToString());
                x.WriteAttributeString("ErrorColor", m_ErrorColor.ToArgb().ToString());

                x.WriteEndElement();
                // Pushes the written text through to the writer's underlying output.
                x.Flush();
            }
            catch (Exception err)
            {

                // Any writer failure reaches the caller as a plain Exception that keeps the
                // message and carries the original as InnerException.
                throw new Exception(err.Message, err);
            }
        }

        //***********************************************
        public void ReadFrom(System.Xml.XmlTextReader x, string szStartElementName)
        {
            try
            {
                // Walks the attributes of the node the reader is on. The reader is expected to sit
                // on the Itemparam element written by SaveTo. Unknown attribute names are skipped,
                // and missing ones leave the current values. When the loop ends, the reader
                // remains on the last attribute.
                while (x.MoveToNextAttribute())
                {
                    switch (x.Name)
                    {
                        case "Itemname": m_ItemAndPid.ItemName = x.Value; break;
                        case "PID": m_ItemAndPid.Pid = UTILS.ParseForInt(x.Value); break;

                        // The comparison is ordinal and case-sensitive. "True" sets the flag;
                        // "true" or any other text clears it.
                        case "ShowName": m_bShowName = (x.Value == true.ToString()); break;
                        case "ShowValue": m_bShowValue = (x.Value == true.ToString()); break;
                        case "ShowUnit": m_bShowUnit = (x.Value == true.ToString()); break;

                        case "Unit": m_Unit = x.Value; break;
                        // int.Parse throws on non-numeric or out-of-range text. Attributes handled
                        // before the failing one have already been assigned, so the instance is
                        // left partly updated.
                        case "StdColor": m_StdColor = System.Drawing.Color.FromArgb(int.Parse(x.Value)); break;
                        case "LoColor": m_LoColor = System.Drawing.Color.FromArgb(int.Parse(x.Value)); break;
                        case "LoLoColor": m_LoLoColor = System.Drawing.Color.FromArgb(int.Parse(x.Value)); break;
                        case "HiColor": m_HiColor = System.Drawing.Color.FromArgb(int.Parse(x.Value)); break;
                        case "HiHiColor": m_HiHiColor = System.Drawing.Color.FromArgb(int.Parse(x.Value)); break;
                        case "ErrorColor": m_ErrorColor = System.Drawing.Color.FromArgb(int.Parse(x.Value)); break;
                    }
                }
            }
            catch (Exception err)
            {

                // Parse errors reach the caller wrapped the same way as in SaveTo, with the
                // original exception as InnerException.
                throw new Exception(err.Message, err);
            }
        }
        #endregion
    }
}
