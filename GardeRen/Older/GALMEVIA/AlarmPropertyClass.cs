/*
 * Exposes the alarm zones of a C1 chart as one set of editable properties, one zone at a time. The
 * constructor copies each zone of the chart's collection into an array and pairs it with a polygon
 * file name that starts out null. SetZoneIndex picks which entry every property reads and writes.
 * Changing the polygon source or file name reloads that zone's polygon points through
 * SetDataToPolygonArray, which either reads the file from the configured data directory or clears
 * the points.
 */
namespace GALMEVIA
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using C1.Win.C1Chart;
    using TordeVel;

    /// <summary>
    /// Summary description for AlarmPropertyClass.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    internal class AlarmPropertyClass
    {
        private TordeVel.MSIResources m_Res;
        /// <summary>
        /// Supplies the base and data directories that SetDataToPolygonArray joins into the polygon
        /// file path.
        /// </summary>
        private TordeVel.MSICONFIGSTRUCT m_ConfigData;
        /// <summary>
        /// Culture name handed to ReadPolygon when a polygon file is read.
        /// </summary>
        private string m_CultureString;
        /// <summary>
        /// One entry per chart zone, in collection order; each pairs the zone with a polygon file
        /// name that is kept only here, not on the chart zone.
        /// </summary>
        private LineDiaAlarmZones[] m_LineDiaAZ;
        /// <summary>
        /// Selects the entry that every property acts on; it is changed only through SetZoneIndex.
        /// </summary>
        private int m_ZoneIndex;


        public AlarmPropertyClass(C1.Win.C1Chart.AlarmZonesCollection AZs,
                                  TordeVel.MSIResources Res,
                                  TordeVel.MSICONFIGSTRUCT ConfigData,
                                  string CultureString)
        {

            m_Res = Res;
            m_ConfigData = ConfigData;
            m_CultureString = CultureString;
            // The array and index are set up only when the collection has zones; with none, the
            // array stays unassigned.
            if (AZs.Count > 0)
            {
                m_ZoneIndex = 0;
                m_LineDiaAZ = new LineDiaAlarmZones[AZs.Count];
                for (int i = 0; i < AZs.Count; i++)
                {
                    m_LineDiaAZ[i].AZ = AZs[i];
                    m_LineDiaAZ[i].PolygonFile = null;
                }
            }//end if
        }

        /// <summary>
        /// Out-of-range values are ignored and the current index is returned, so a caller can tell
        /// whether the change took; e.g. with three zones, SetZoneIndex(5) leaves the index at its
        /// old value and returns it.
        /// </summary>
        public int SetZoneIndex(int newIndex)
        {
            if (newIndex >= 0 && newIndex < m_LineDiaAZ.Length)
            {
                m_ZoneIndex = newIndex;
            }//end if
            return m_ZoneIndex;
        }


        /// <summary>
        /// Each property below reads and writes the selected chart zone directly, so edits reach
        /// the chart at once; the attributes give the display order and the resource keys for
        /// category, name and description.
        /// </summary>
        [PropertyOrder(0)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZCOLORPROP", DescriptionId = "ALARMZCOLORPROPDESCR")]
        public System.Drawing.Color AlarmBackground
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.BackColor; }
            set { m_LineDiaAZ[m_ZoneIndex].AZ.BackColor = value; }
        }//end property AlarmBackground

        [PropertyOrder(1)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZXMINPROP", DescriptionId = "ALARMZXMINPROPDESCR")]
        public double AlarmCoordXmin
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.NearExtent; }
            set { m_LineDiaAZ[m_ZoneIndex].AZ.NearExtent = value; }
        }//end property AlarmCoordXmin

        [PropertyOrder(2)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZXMAXPROP", DescriptionId = "ALARMZXMAXPROPDESCR")]
        public double AlarmCoordXmax
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.FarExtent; }
            set { m_LineDiaAZ[m_ZoneIndex].AZ.FarExtent = value; }
        }//end property AlarmCoordXmax

        [PropertyOrder(3)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZYMINPROP", DescriptionId = "ALARMZYMINPROPDESCR")]
        public double AlarmCoordYmin
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.LowerExtent; }
            set { m_LineDiaAZ[m_ZoneIndex].AZ.LowerExtent = value; }
        }//end property AlarmCoordYmin

        [PropertyOrder(4)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZYMAXPROP", DescriptionId = "ALARMZYMAXPROPDESCR")]
        public double AlarmCoordYmax
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.UpperExtent; }
            set { m_LineDiaAZ[m_ZoneIndex].AZ.UpperExtent = value; }
        }//end property AlarmCoordYmax

        [PropertyOrder(5)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZSHAPEPROP", DescriptionId = "ALARMZSHAPEPROPDESCR")]
        public AlarmZoneShapeEnum AlarmShape
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.Shape; }
            set
            {
                m_LineDiaAZ[m_ZoneIndex].AZ.Shape = value;
            }
        }//end property AlarmShape


        [PropertyOrder(6)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONSOURCE", DescriptionId = "ALARMZPOLYGONSOURCEDESCR")]
        public PolygonSourceEnum PolygonSource
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource; }
            set {
                    // The new source must be stored before the reload, since SetDataToPolygonArray
                    // reads it to decide between loading the file and clearing the points.
                    m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource = value;
                    this.SetDataToPolygonArray();
                }

        }//end property PolygonSource

        [PropertyOrder(7)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONLINENO", DescriptionId = "ALARMZPOLYGONLINENODESCR")]
        public int LineIndex
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.SeriesIndex; }
            // Changes only the series index; unlike the source and file properties, it does not
            // reload the points.
            set { m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.SeriesIndex = value; }
        }//end property LineIndex

        [PropertyOrder(8)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONFILE", DescriptionId = "ALARMZPOLYGONFILEDESCR")]
        public string PolygonFile
        {
            get { return m_LineDiaAZ[m_ZoneIndex].PolygonFile; }
            set {
                // Stored before the reload so SetDataToPolygonArray sees the new name; a blank
                // name, or a Series source, clears the points.
                m_LineDiaAZ[m_ZoneIndex].PolygonFile = value;
                this.SetDataToPolygonArray();
            }
        }//end property PolygonFile

     

        [PropertyOrder(9)]
        [GlobalizedPropertyAttribute(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZVISIBLEPROP", DescriptionId = "ALARMZVISIBLEPROPDESCR")]
        public bool AlarmZoneVisible
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.Visible;}
            set {m_LineDiaAZ[m_ZoneIndex].AZ.Visible = value;}
        }//end property AlarmZoneVisible


        /// <summary>
        /// Rebuilds the polygon points of the current zone; called by the PolygonSource and
        /// PolygonFile setters after they store their new value.
        /// </summary>
        private void SetDataToPolygonArray()
        {
            POLYGONDATA tmpData = new POLYGONDATA();
            TordeVel.ReadWriteApplication ts = new ReadWriteApplication();
            string workingDir;
            string path1;


            // Loads only when a non-blank file name is set and the source is not Series; in every
            // other case the points are cleared.
            if ((m_LineDiaAZ[m_ZoneIndex].PolygonFile != null &&
                m_LineDiaAZ[m_ZoneIndex].PolygonFile.Trim() != "") &&
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource != PolygonSourceEnum.Series)
            {
                // The file name is resolved against the configured directories, e.g. base dir
                // "Base", data dir "Data" and file "z.pol" give "Base\Data\z.pol".
                workingDir = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
                path1 = workingDir + "\\" + m_LineDiaAZ[m_ZoneIndex].PolygonFile;
                // If the read fails, nothing is cleared and the zone keeps its previous points.
                if (ts.ReadPolygon(ref tmpData, path1, "MSI-NICE", m_CultureString))
                {
                    m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Clear();
                    m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Clear();
                    // Pairs are copied only up to the shorter array, so 5 X values and 4 Y values
                    // give 4 points.
                    for (int i = 0; i < tmpData.Xi.Length && i < tmpData.Yi.Length; i++)
                    {
                        m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Add(tmpData.Xi[i]);
                        m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Add(tmpData.Yi[i]);
                    }//end for i
                }//end if
            }
            else
            {
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Clear();
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Clear();
            }//end if...else
        }//end function SetDataToPolygonArray
    }//end class AlarmPropertyClass
}
