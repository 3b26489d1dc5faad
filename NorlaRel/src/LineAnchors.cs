/*
 * Five values: Start, Middle, End and All as 0 to 3, then None as 4.
 */
namespace NorlaRel
{
    public enum LineAnchors
    {      
        Start,       
        Middle,      
        End,
        All,
        None
    }
}
