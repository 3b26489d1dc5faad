/*
 * Ten values 0 to 9 in the same order as the other anchor enums, so an integer cast maps each name
 * to its namesake.
 */
namespace NorlaRel
{
   public enum CircleAnchors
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
