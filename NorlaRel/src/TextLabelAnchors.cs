/*
 * Ten values with TopLeft as 0 and the default; None, last at 9, must be set explicitly.
 */
namespace NorlaRel
{
    public enum TextLabelAnchors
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
