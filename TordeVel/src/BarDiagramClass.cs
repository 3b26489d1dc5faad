/*
 * Exposes the chart settings held in a BARPROPERTIES value as editable properties, with localized
 * category, name and description ids and a fixed display order per property. Each getter reads
 * straight from the wrapped settings. Each setter writes the new value there first and then raises
 * BardiagramPropertyChanged with the settings and an integer equal to that property's
 * PropertyOrder. Subscribers can tell which setting changed from that integer: assigning HiColor,
 * for example, raises the event with 8.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TordeVel
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class BarDiagramClass
    {

        /// <summary>
        /// The argument is stored without a null check, so a null argument fails only later, when
        /// the first property is read or written.
        /// </summary>
        public BarDiagramClass(TordeVel.BARPROPERTIES barProps)
        {
            m_BarProps = barProps;
        }

        /// <summary>
        /// Handlers run after the new value has been written, so they see the updated settings. The
        /// index they receive runs from 0 (ChartColor) to 10 (ErrorColor).
        /// </summary>
        public event BardiagramPropertyChangedHandler BardiagramPropertyChanged;

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
        DisplayNameId = "BACKGROUNDCOLORPROP",
        DescriptionId = "BACKGROUNDCOLORPROPDESCR")
        ]
        [PropertyOrder(0)]
        public Color ChartColor
        {
            get
            {
                return m_BarProps.ChartBackgroundColor;
            }
            set
            {
                m_BarProps.ChartBackgroundColor = value;
                // The null test skips the call when no handler is attached, because invoking a
                // null delegate would throw. The event is raised on every assignment, even when
                // the new value equals the old one.
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 0);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
               DisplayNameId = "BORDERSTYLEROP",
               DescriptionId = "BORDERSTYLEROPDESCR")
               ]
        [PropertyOrder(1)]
        public BorderStyle BorderStyle
        {
            get
            {
                return m_BarProps.ChartBorderStyle;
            }
            set
            {
                m_BarProps.ChartBorderStyle = value;
                // Index 1 must stay equal to PropertyOrder(1) above so that subscribers switching
                // on the index keep mapping it to BorderStyle.
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 1);
            }
        }

        [PropertyOrder(2)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
              DisplayNameId = "FONTPROP",
              DescriptionId = "FONTPROPDESCR")
              ]
        public Font ChartFont
        {
            get
            {
                return m_BarProps.ChartFont;
            }
            set
            {
                m_BarProps.ChartFont = value;
                // If a handler throws, the font has already been stored, so the settings keep the
                // new value even though the caller sees an exception.
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 2);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
              DisplayNameId = "FOOTERPROP",
              DescriptionId = "FOOTERPROPDESCR")
              ]
        [PropertyOrder(3)]
        public bool FooterVisible
        {
            get
            {
                return m_BarProps.ChartFooterVisible;
            }
            set
            {
                m_BarProps.ChartFooterVisible = value;
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 3);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
      DisplayNameId = "HEADERPROP",
      DescriptionId = "HEADERPROPDESCR")
      ]
        [PropertyOrder(4)]
        public bool HeaderVisible
        {
            get
            {
                return m_BarProps.ChartHeaderVisible;
            }
            set
            {
                m_BarProps.ChartHeaderVisible = value;
                // Header and footer visibility are separate flags (indices 4 and 3), and each
                // raises its own event.
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 4);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
              DisplayNameId = "STANDARDCOLORPROP",
              DescriptionId = "STANDARDCOLORPROPDESCR")
              ]
        [PropertyOrder(5)]
        public Color StandardColor
        {
            get
            {
                return m_BarProps.StandardColor;
            }
            set
            {
                m_BarProps.StandardColor = value;
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 5);
            }
        }

        [PropertyOrder(6)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
                    DisplayNameId = "LOLOCOLORPROP",
                    DescriptionId = "LOLOCOLORPROPDESCR")
                    ]
        public Color LoLoColor
        {
            get
            {
                return m_BarProps.LoLoAlarmColor;
            }
            set
            {
                m_BarProps.LoLoAlarmColor = value;
                // The four alarm colours take consecutive indices, 6 to 9, ordered LoLo, Lo, Hi,
                // HiHi. Reordering them means changing both the attributes and the event numbers.
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 6);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
      DisplayNameId = "LOCOLORPROP",
      DescriptionId = "LOCOLORPROPDESCR")
      ]
        [PropertyOrder(7)]
        public Color LoColor
        {
            get
            {
                return m_BarProps.LoAlarmColor;
            }
            set
            {
                m_BarProps.LoAlarmColor = value;
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 7);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
                     DisplayNameId = "HICOLORPROP",
                     DescriptionId = "HICOLORPROPDESCR")
                     ]
        [PropertyOrder(8)]
        public Color HiColor
        {
            get
            {
                return m_BarProps.HiAlarmColor;
            }
            set
            {
                m_BarProps.HiAlarmColor = value;
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 8);
            }
        }

        [PropertyOrder(9)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
         DisplayNameId = "HIHICOLORPROP",
         DescriptionId = "HIHICOLORPROPDESCR")
         ]
        public Color HiHiColor
        {
            get
            {
                return m_BarProps.HiHiAlarmColor;
            }
            set
            {
                m_BarProps.HiHiAlarmColor = value;
                // Index 9 belongs to HiHiColor. Adding a property after ErrorColor would continue
                // the sequence at 11.
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 9);
            }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES",
     DisplayNameId = "ERRORCOLORPROP",
     DescriptionId = "ERRORCOLORPROPDESCR")
     ]
        [PropertyOrder(10)]
        public Color ErrorColor
        {
            get
            {
                return m_BarProps.ErrorColor;
            }
            set
            {
                m_BarProps.ErrorColor = value;
                // ErrorColor uses the last index, 10, matching its PropertyOrder(10).
                if (BardiagramPropertyChanged != null)
                    BardiagramPropertyChanged(m_BarProps, 10);
            }
        }


        /// <summary>
        /// This is the only state the class keeps. It is set once in the constructor, and every
        /// getter and setter reads or writes through it.
        /// </summary>
        private TordeVel.BARPROPERTIES m_BarProps;
    }
}
