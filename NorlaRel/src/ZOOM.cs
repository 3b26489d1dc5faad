/*
 * Groups six doubles as min and max pairs for X, Y and Y2; a new value has all six at zero.
 */
namespace NorlaRel
{
    internal struct ZOOM
    {
        internal double MinX;

        internal double MaxX;

        internal double MinY;

        internal double MaxY;

        internal double MinY2;

        internal double MaxY2;

    }
}
