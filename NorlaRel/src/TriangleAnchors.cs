/*
 * Five values: Corner1 to Corner3 as 0 to 2, Inside as 3, None as 4.
 */
namespace NorlaRel
{
    public enum TriangleAnchors
    { 
        Corner1, 
        Corner2, 
        Corner3,
        Inside,
        None
    }
}
