/*
 * Ten values numbered 0 to 9 in the shared anchor order, ending with Inside and None.
 */
namespace NorlaRel
{
    public enum TextInputAnchors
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
