/*
 * Wraps a single REDUCTIONTIME choice so a property grid can edit it through
 * ReductionTimeSelectionEditor; the property reads and writes one field.
 */
using TordeVel;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace NorlaRel
{
    [Serializable]
    [Editor(typeof(ReductionTimeSelectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Reductiontimes
    {

        /// <summary>
        /// Month is the span a new symbol uses until changed.
        /// </summary>
        private REDUCTIONTIME m_TimeMode = REDUCTIONTIME.Month; 

        public Reductiontimes()
        {
        }



        [GlobalizedProperty(DisplayNameId = "ITEMPARAM_REDUCTIONTIME", DescriptionId = "ITEMPARAM_DESCR_REDUCTIONTIME")]
        [PropertyOrder(0)]
        public REDUCTIONTIME ReductionTime
        {
            get
            {
                return m_TimeMode;
            }
            // No range check: a cast integer that is not a defined REDUCTIONTIME member is stored
            // as is.
            set
            {
                m_TimeMode = value;
            }
        }
    }
}
