/*
 * Describes one table column: a header text and the array of ITEMANDPID entries belonging to it,
 * edited with ItemSelectionEditor.
 */
using TordeVel;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace NorlaRel {
    [Serializable]
    [Editor(typeof(ItemSelectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class TABLECOLS {

        private string m_Header = "Test";
        /// <summary>
        /// A new column starts with one blank ITEMANDPID, so Items is non-empty until replaced.
        /// </summary>
        private ITEMANDPID[] m_Items = { new ITEMANDPID() };

        public TABLECOLS() {

        }

        [PropertyOrder(0)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_HEADER", DescriptionId = "ITEMPARAM_DESCR_HEADER")]
        public string Header {
            get {
                return m_Header;
            }
            set {
                m_Header = value;
            }
        }



        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITAMANDPID", DescriptionId = "ITEMPARAM_DESCR_ITAMANDPID")]
        [PropertyOrder(1)]
        public ITEMANDPID[] Items {
            get {
                return m_Items;
            }
            // Stores the array reference itself, so null or empty arrays are kept and later
            // changes to the caller's array show here.
            set {
                m_Items = value;
            }
        }
    }
}
