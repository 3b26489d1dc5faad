/*
 * Ten values in the shared anchor order, 0 to 9; None is last, so a default-initialised field
 * reads TopLeft.
 */
namespace NorlaRel
{
    public enum LineDiaAnchors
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
