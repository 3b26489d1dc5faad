/*
 * Exposes a set of chart alarm zones to a property grid one zone at a time, with category, name
 * and description resource ids and a display order on each property. SetZoneIndex chooses the
 * zone, and every property getter and setter reads or writes the zone stored in m_LineDiaAZ at
 * m_ZoneIndex. The name of a polygon file is kept next to the zone in the same array entry, not in
 * the zone itself. Setting PolygonSource or PolygonFile reloads the zone's polygon points through
 * SetDataToPolygonArray, which reads the file from the configured base and data directories.
 */
using TordeVel;
using System;
using System.Windows.Forms;
using C1.Win.C1Chart;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;

namespace GALMEVIA
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    class AlarmPropertyClass
    {
        private PELRAVELResources m_Res;
        private MSICONFIGSTRUCT m_ConfigData;
        private string m_CultureString;
        //Array für mehrere alarmbereiche
        private LineDiaAlarmZones[] m_LineDiaAZ;
        /// <summary>
        /// Selects the entry that all properties below act on.
        /// </summary>
        private int m_ZoneIndex;
        /// <summary>
        /// The array is created only when AZs holds at least one zone; the first zone becomes the
        /// current one.
        /// </summary>
        public AlarmPropertyClass(AlarmZonesCollection AZs, PELRAVELResources Res, MSICONFIGSTRUCT ConfigData, string CultureString)
        {
            m_Res = Res;
            m_ConfigData = ConfigData;
            m_CultureString = CultureString;
            if (AZs.Count > 0)
            {
                m_ZoneIndex = 0;                               // den ersten als den aktuellen angeben
                m_LineDiaAZ = new LineDiaAlarmZones[AZs.Count];// anlegen Struktur zum Merken der private AlarmPolygonenName
                // nur die Alarmzonen noch nicht, kommen erst hinzu, wenn ausgew&auml;lt wird
                for (int i = 0; i < AZs.Count; i++)
                {
                    m_LineDiaAZ[i].AZ = AZs[i];                // zuweisen
                    // No polygon points are loaded here; they are read only once PolygonFile or
                    // PolygonSource is set.
                    m_LineDiaAZ[i].PolygonFile = null;
                }
            }
        }
        /// <summary>
        /// An out-of-range index leaves the selection unchanged, and the current index is returned
        /// either way: with 3 zones, SetZoneIndex(5) returns the index that was already selected.
        /// </summary>
        public int SetZoneIndex(int newIndex)
        {
            if (newIndex >= 0 && newIndex < m_LineDiaAZ.Length)
            {
                m_ZoneIndex = newIndex;
            }
            return m_ZoneIndex;
        }

        #region   //----- Alarmzonen - Properties --------------------
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZCOLORPROP", DescriptionId = "ALARMZCOLORPROPDESCR"),
           PropertyOrder(0)
        ]
        public Color AlarmBackground
        {
            // Changing the zone index changes which zone every property here reads and writes.
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.BackColor; } set { m_LineDiaAZ[m_ZoneIndex].AZ.BackColor = value; }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZXMINPROP", DescriptionId = "ALARMZXMINPROPDESCR"),
           PropertyOrder(1)
        ]
        public double AlarmCoordXmin
        {
            // The X range maps to NearExtent and FarExtent, and the Y range below to LowerExtent
            // and UpperExtent.
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.NearExtent; } set { m_LineDiaAZ[m_ZoneIndex].AZ.NearExtent = value; }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZXMAXPROP", DescriptionId = "ALARMZXMAXPROPDESCR"),
           PropertyOrder(2)
        ]
        public double AlarmCoordXmax
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.FarExtent; } set { m_LineDiaAZ[m_ZoneIndex].AZ.FarExtent = value; }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZYMINPROP", DescriptionId = "ALARMZYMINPROPDESCR"),
           PropertyOrder(3)
        ]
        public double AlarmCoordYmin
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.LowerExtent; } set { m_LineDiaAZ[m_ZoneIndex].AZ.LowerExtent = value; }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZYMAXPROP", DescriptionId = "ALARMZYMAXPROPDESCR"),
           PropertyOrder(4)
        ]
        public double AlarmCoordYmax
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.UpperExtent; } set { m_LineDiaAZ[m_ZoneIndex].AZ.UpperExtent = value; }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZSHAPEPROP", DescriptionId = "ALARMZSHAPEPROPDESCR"),
           PropertyOrder(5)
        ]
        public AlarmZoneShapeEnum AlarmShape
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.Shape; }
            set 
            {
                m_LineDiaAZ[m_ZoneIndex].AZ.Shape = value; 
            }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONSOURCE", DescriptionId = "ALARMZPOLYGONSOURCEDESCR"),
           PropertyOrder(6)
        ]
        public  PolygonSourceEnum PolygonSource
        {
            get
            { 
                return m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource; 
            }
            set 
            {
                // The source is stored before reloading, so SetDataToPolygonArray sees the new
                // value and clears the points when it is Chart.
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource = value;
                SetDataToPolygonArray();
            }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONLINENO", DescriptionId = "ALARMZPOLYGONLINENODESCR"),
           PropertyOrder(7)
        ]
        public int LineIndex
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.SeriesIndex; }
            set
            {
                // Only the series index changes; the polygon points are not reloaded.
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.SeriesIndex = value;
            }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONFILE", DescriptionId = "ALARMZPOLYGONFILEDESCR"),
           PropertyOrder(8)
        ]
        public string PolygonFile
        {
            get
            { 
                return  m_LineDiaAZ[m_ZoneIndex].PolygonFile;
            } 
            set 
            { 
                // The name is stored before reloading, because SetDataToPolygonArray reads it from
                // the array entry.
                m_LineDiaAZ[m_ZoneIndex].PolygonFile = value; 
                SetDataToPolygonArray();
            }
        }
        [
           GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZVISIBLEPROP", DescriptionId = "ALARMZVISIBLEPROPDESCR"),
           PropertyOrder(9)
        ]
        public bool AlarmZoneVisible
        {
            get { return m_LineDiaAZ[m_ZoneIndex].AZ.Visible; } set { m_LineDiaAZ[m_ZoneIndex].AZ.Visible = value; }
        }
        //----- Alarmzonen - Properties --------------------
        #endregion

        //-------------------h&auml;ngt mit dem Polygondatenfile zusammen
        private void SetDataToPolygonArray()
        {
            // A missing or blank file name, or the Chart source, empties the zone's X and Y point
            // lists.
            if (m_LineDiaAZ[m_ZoneIndex].PolygonFile == null || 
                m_LineDiaAZ[m_ZoneIndex].PolygonFile.Trim()=="" ||
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource == PolygonSourceEnum.Chart)
            {
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Clear();
                m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Clear();
            }
            else
            {
                POLYGONDATA PolyD = new POLYGONDATA();
                ReadWriteApplication RW = new ReadWriteApplication();
                // The file is read from base directory, data directory and file name joined with
                // backslashes, for example Base\Data\zone.txt.
                string filePath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
                string wholePath = filePath + "\\" + m_LineDiaAZ[m_ZoneIndex].PolygonFile;
                // If the read fails, the zone keeps the points it had before.
                if (RW.ReadPolygon(ref PolyD, wholePath, "MSI-NICE", m_CultureString))
                {
                    m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Clear();
                    m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Clear();
                    // Points are paired up to the shorter array: 5 X values and 4 Y values give 4
                    // points.
                    for (int i = 0; i < PolyD.Xi.Length && i < PolyD.Yi.Length; i++)
                    {
                        m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Add(PolyD.Xi[i]);
                        m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Add(PolyD.Yi[i]);
                    }
                }
            }
        }
    }
}
