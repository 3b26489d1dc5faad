/*
 * Ten values numbered 0 to 9, identical in order to TextLabelAnchors.
 */
namespace NorlaRel
{
    public enum TextoutAnchors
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
