/*
 * Same ten members and numbering as SquareAnchors, so values convert between them by integer cast.
 */
namespace NorlaRel
{
    public enum TableDiaAnchors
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
