/*
 * Same ten members, order and numbers as BardiaAnchors; a zero-initialised value means TopLeft.
 */
namespace NorlaRel
{
    public enum ButtonAnchors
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
