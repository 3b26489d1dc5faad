/*
 * Describes one item for a property grid: its name, a Pid number and the reduction mode to apply.
 * Each property only reads or writes its private field, with no checks, so a null name or any int
 * is stored as given.
 */
using TordeVel;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace NorlaRel
{
    /// <summary>
    /// A property grid opens HisItemSelectionEditor for values of this type.
    /// </summary>
    [Serializable]
    [Editor(typeof(HisItemSelectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class HISITEMANDPID
    {

        private int m_nPid = 0;
        /// <summary>
        /// Backs ItemName despite its name; starts empty, not null.
        /// </summary>
        private string m_ItemID = "";
        /// <summary>
        /// A new item reduces by Arith_Average until the engineer picks another mode.
        /// </summary>
        private REDUCTIONMODE m_ValMode = REDUCTIONMODE.Arith_Average;

        public HISITEMANDPID()
        {
        }


        [PropertyOrder(0)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_ITEMNAME", DescriptionId = "ITEMPARAM_DESCR_ITEMNAME")]
        public string ItemName
        {
            get
            {
                return m_ItemID;
            }
            set
            {
                m_ItemID = value;
            }
        }



        [PropertyOrder(1)]
        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_PID", DescriptionId = "ITEMPARAM_DESCR_PID")]
        public int Pid
        {
            get
            {
                return m_nPid;
            }
            set
            {
                m_nPid = value;
            }
        }



        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_REDUCTIONMODE", DescriptionId = "ITEMPARAM_DESCR_REDUCTIONMODE")]
        [PropertyOrder(3)]
        public REDUCTIONMODE ReductionMode
        {
            get
            {
                return m_ValMode;
            }
            // Any enum value is accepted, including a cast integer outside the defined members,
            // since the setter does not check.
            set
            {
                m_ValMode = value;
            }
        }
    }
}
