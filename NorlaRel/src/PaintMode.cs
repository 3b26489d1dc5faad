/*
 * Three values numbered 0 to 2; Standard is 0 and so the default.
 */
namespace NorlaRel
{
    public enum PaintMode
    {
        Standard,
        Outline,
        MoveAndSize,
    }
}
