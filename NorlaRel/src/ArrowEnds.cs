/*
 * Lists four values numbered 0 to 3; None is 0, so it is the default.
 */
namespace NorlaRel
{
    public enum ArrowEnds
    {
        None,
        Starting,
        Ending,
        Both
    }
}
