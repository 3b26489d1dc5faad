/*
 * Ten values numbered 0 to 9; the default 0 is TopLeft, not None, which is 9.
 */
namespace NorlaRel
{
    public enum BardiaAnchors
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
