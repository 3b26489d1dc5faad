using System;
using System.Drawing;
using System.ComponentModel;
using TordeVel;
using C1.Win.C1Chart;
using System.Windows.Forms;

namespace GALMEVIA
{
  /// <summary>
  /// The Property Class for all alarm zones.
  /// </summary>
  [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
  public class AlarmPropertyClass
  {
    // ---------------------------------------------------------------------
    // Class variables.
    // ---------------------------------------------------------------------
    private PELRAVELResources m_Res;              // the resource string holders
    private MSICONFIGSTRUCT m_ConfigData;    // the config data holder
    private string m_CultureString;          // the culture string

    /// <summary>
    /// Default constructor. Stores the alarm zones and the settings used to edit them.
    /// </summary>
    /// <param name="AZs">Reference to the AlarmZonesCollection reference in the ScopeLine.</param>
    /// <param name="Res">Reference to the resource string holder.</param>
    public AlarmPropertyClass(AlarmZonesCollection AZs, PELRAVELResources Res, MSICONFIGSTRUCT ConfigData, string CultureString)
    {
      m_Res = Res;                // load using the reference 
      m_ConfigData = ConfigData;  // load using the reference
      m_CultureString = CultureString;
      // With no zones the array stays null, so SetZoneIndex never moves off zero and the property
      // accessors need at least one zone to work on.
      if (AZs.Count > 0) {
        m_ZoneIndex = 0;                                     // set the zone index to zero by default
        m_LineDiaAZ = new LineDiaAlarmZones[AZs.Count];      // allocate memory for the array
        for (int i = 0; i < AZs.Count; i++) {                // prep the array
          // Each entry pairs a zone with its polygon file name; the file starts unset, so no
          // polygon is loaded until one is chosen.
          m_LineDiaAZ[i].AZ = AZs[i];                        // store the reference 
          m_LineDiaAZ[i].PolygonFile = null;                 // null out the file pointer
        }
      }
    }   
    // -----------------------------------------------------------------------------
    // These are the private helper variables/functions.
    // -----------------------------------------------------------------------------
    /// <summary>
    /// The Alarm zones dias to cycle through.
    /// </summary>
    private LineDiaAlarmZones[] m_LineDiaAZ;
    /// <summary>
    /// Alarm zones index lookup for changes through the prop grid.
    /// </summary>
    private int m_ZoneIndex;
    /// <summary>
    /// Sets the alarm zone that the properties refer to.
    /// </summary>
    /// <param name="newIndex"></param>
    /// <returns>int The return value, the new index, or the current index if out of bounds.</returns>
    public int SetZoneIndex(int newIndex)
    {
      // An index outside the array, or any index when there are no zones, leaves the current zone
      // selected; callers compare the returned value with the one they asked for to see whether
      // the change took.
      if (m_LineDiaAZ != null && newIndex >= 0 && newIndex < m_LineDiaAZ.Length) {
        m_ZoneIndex = newIndex;
      }
      return m_ZoneIndex;
    }
    // ---------------------------------------------------------------------
    // These are the alarm zones sections.
    // ---------------------------------------------------------------------
    /// <summary>
    /// Gets or sets the back ground color of the alarm zone.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZCOLORPROP", DescriptionId = "ALARMZCOLORPROPDESCR"), PropertyOrder(0)]
    public Color AlarmBackground {
      // Every property below reads and writes the zone picked by m_ZoneIndex, so SetZoneIndex must
      // be called before the grid shows a different zone.
      set { m_LineDiaAZ[m_ZoneIndex].AZ.BackColor = value; }
      get {  return m_LineDiaAZ[m_ZoneIndex].AZ.BackColor;  }
    }

    /// <summary>
    /// Gets or sets the X coordinate of the lower left corner of the rectangle.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZXMINPROP", DescriptionId = "ALARMZXMINPROPDESCR"), PropertyOrder(1)]
    public double AlarmCoordXmin {
      set { m_LineDiaAZ[m_ZoneIndex].AZ.NearExtent = value; }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.NearExtent; }
    }

    /// <summary>
    /// Gets or sets the X coordinate of the upper right corner of the rectangle.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZXMAXPROP", DescriptionId = "ALARMZXMAXPROPDESCR"), PropertyOrder(2)]
    public double AlarmCoordXmax {
      set { m_LineDiaAZ[m_ZoneIndex].AZ.FarExtent = value; }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.FarExtent; }
    }

    /// <summary>
    /// Gets or sets the Y coordinate of the lower left corner of the rectangle.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZYMINPROP", DescriptionId = "ALARMZYMINPROPDESCR"), PropertyOrder(3)]
    public double AlarmCoordYmin {
      set { m_LineDiaAZ[m_ZoneIndex].AZ.LowerExtent = value; }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.LowerExtent; }
    }

    /// <summary>
    /// Gets or sets the Y coordinate of the upper right corner of the rectangle.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZYMAXPROP", DescriptionId = "ALARMZYMAXPROPDESCR"), PropertyOrder(4)]
    public double AlarmCoordYmax {
      set { m_LineDiaAZ[m_ZoneIndex].AZ.UpperExtent = value; }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.UpperExtent; }
    }

    /// <summary>
    /// Gets or sets type of the alarm zone's shape.  
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZSHAPEPROP", DescriptionId = "ALARMZSHAPEPROPDESCR"), PropertyOrder(5)]
    public AlarmZoneShapeEnum AlarmShape {
      set {
        m_LineDiaAZ[m_ZoneIndex].AZ.Shape = value;
      }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.Shape; }
    }

    /// <summary>
    /// sets where to look for the active polygon sourc;e.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONSOURCE", DescriptionId = "ALARMZPOLYGONSOURCEDESCR"), PropertyOrder(6)]
    public PolygonSourceEnum PolygonSource {
      // The source is stored before the reload because SetDataToPolygonArray reads it to decide
      // between clearing and loading.
      set       { m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource = value;
                  SetDataToPolygonArray();
      }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource; }
    }

    /// <summary>
    /// Defines the index of the line to be used to form the polygon.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONLINENO", DescriptionId = "ALARMZPOLYGONLINENODESCR"), PropertyOrder(7)]
    public int LineIndex {
      set              { m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.SeriesIndex = value; }
      get              { return m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.SeriesIndex; }
    }

    /// <summary>
    /// Defines the file the polygon is read from.
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZPOLYGON", DisplayNameId = "ALARMZPOLYGONFILE", DescriptionId = "ALARMZPOLYGONFILEDESCR"), PropertyOrder(8)]
    public string PolygonFile {
      // The file name is stored before the reload, which reads it back through m_ZoneIndex;
      // setting it to null or blank clears the points.
      set { m_LineDiaAZ[m_ZoneIndex].PolygonFile = value;
            SetDataToPolygonArray();
      }
      get { return m_LineDiaAZ[m_ZoneIndex].PolygonFile; }
    }

    /// <summary>
    /// Gets or sets a boolean indicating whether alarm zone is visible.  
    /// </summary>
    [GlobalizedProperty(CategoryId = "ALARMZ_PROPERTIES", DisplayNameId = "ALARMZVISIBLEPROP", DescriptionId = "ALARMZVISIBLEPROPDESCR"), PropertyOrder(9)]
    public bool AlarmZoneVisible {
      set { m_LineDiaAZ[m_ZoneIndex].AZ.Visible = value; }
      get { return m_LineDiaAZ[m_ZoneIndex].AZ.Visible; }
    }
    /// <summary>
    /// Loads the polygon points from the polygon file, or clears them when there is no file or the source is a data series.
    /// </summary>
    private void SetDataToPolygonArray()
    {
      // Points are cleared when there is no usable file name (null, empty or only spaces) or when
      // the source is a chart data series, so that source never keeps file points.
      if (m_LineDiaAZ[m_ZoneIndex].PolygonFile == null ||
          m_LineDiaAZ[m_ZoneIndex].PolygonFile.Trim() == "" ||
          m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.PolygonSource == PolygonSourceEnum.ChartDataSeries
      ) {
        m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Clear();
        m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Clear();
      }
      else {
        POLYGONDATA PolyData = new POLYGONDATA();
        ReadWriteApplication AppCode = new ReadWriteApplication();
        // The file is always looked up in the configured data folder; for example a base folder
        // "C:\App", data folder "Data" and file "zone.txt" give "C:\App\Data\zone.txt".
        string DataDir = m_ConfigData.CnfData.szBaseDir + @"\" + m_ConfigData.CnfData.szDataDir;
        string Path = DataDir + @"\" + m_LineDiaAZ[m_ZoneIndex].PolygonFile;
        // When ReadPolygon reports failure, the zone's points are left as they were.
        if (AppCode.ReadPolygon(ref PolyData, Path, "PELRAVEL-NICE", m_CultureString)) {
          m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Clear();
          m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Clear();
          // Stopping at the shorter array keeps X and Y paired point by point; 5 X values and 4 Y
          // values add 4 points.
          for (int i = 0; i < PolyData.Xi.Length && i < PolyData.Yi.Length; i++) {
            m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.X.Add(PolyData.Xi[i]);
            m_LineDiaAZ[m_ZoneIndex].AZ.PolygonData.Y.Add(PolyData.Yi[i]);
          }
        }
      }
    }
  } // and the class
} // and the namespace
