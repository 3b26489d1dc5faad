/*
 * Four values, None through Toggle, numbered 0 to 3; None is the default.
 */
namespace NorlaRel
{
    public enum  ElementFunction
    {
        None,
        WriteValue,
        Button,
        Toggle

    }
}
