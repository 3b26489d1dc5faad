/*
 * Ten values in the shared anchor order; TopLeft is 0 and None is 9.
 */
namespace NorlaRel
{
    public enum SquareAnchors
    {
        TopLeft,
        TopMiddle,
        TopRight,
        CenterLeft,
        CenterRight,
        BottomLeft,
        BottomMiddle,
        BottomRight,
        Inside,
        None
    }
}
