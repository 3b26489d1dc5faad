/*
 * Pairs an item name with a Pid number and is the element type of TABLECOLS.Items; it is
 * HISITEMANDPID without a reduction mode, edited through ItemSelectionEditor.
 */
using TordeVel;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace NorlaRel {
    [Serializable]
    [Editor(typeof(ItemSelectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ITEMANDPID {

        private int            m_nPid = 0;
        /// <summary>
        /// Backs ItemName; a new instance starts with an empty name and Pid 0, and the setters
        /// store any value, null included, unchanged.
        /// </summary>
        private string         m_ItemID = "";

        public ITEMANDPID() {
        }


        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITEMNAME", DescriptionId = "ITEMPARAM_DESCR_ITEMNAME")]
        [PropertyOrder(0)]
        public string ItemName {
            get {
                return m_ItemID;
            }
            set {
                m_ItemID = value;
            }
        }



        [PropertyOrder(1)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_PID", DescriptionId ="ITEMPARAM_DESCR_PID")]
        public int Pid {
            get {
                return m_nPid;
            }
            set {
                m_nPid = value;
            }
        }
    }
}
