/*
 * Three values, ValueInput 0, ComboBox 1, UpDown 2; ValueInput is the default.
 */
namespace NorlaRel
{
    public enum WriteMode
    {
        ValueInput,
        ComboBox,
        UpDown
    }
}
