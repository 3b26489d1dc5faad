/*
 * Holds chart setup data: an alarm zone paired with a polygon file name, bar chart colors and
 * display options, and callbacks that report a changed chart or changed bar settings.
 */
using C1.Win.C1Chart;
using System.Drawing;
using System.Windows.Forms;

namespace GALMEVIA
{
    public struct LineDiaAlarmZones
    {
        public AlarmZone AZ;
        public string PolygonFile;
    }

    public struct BARPROPERTIES
    {
        public Color ChartBackgroundColor;
        public BorderStyle ChartBorderStyle;
        public Font ChartFont;
        public bool ChartFooterVisible;
        public bool ChartHeaderVisible;
        public Color StandardColor;
        public Color LoLoAlarmColor;
        public Color LoAlarmColor;
        public Color HiAlarmColor;
        public Color HiHiAlarmColor;
        public Color ErrorColor;
    }

    public delegate void GeneralPropertyChangedHandler(C1Chart chart);
    /// <summary>
    /// Bar settings arrive by value, so a handler's edits don't reach the sender.
    /// </summary>
    public delegate void BardiagramPropertyChangedHandler(BARPROPERTIES barProps, short PropertyIndex);
}
