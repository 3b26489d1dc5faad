/*
 * Eleven values numbered 0 to 10, with None as 0 and thus the default; inserting a member shifts
 * the numbers after it.
 */
namespace NorlaRel
{
    public enum ButtonFunction
    {
        None,
        Processgraphic,
        Application,
        Bardiagram,
        Linediagram,
        Tablediagram,
        Historydiagram,
        ExternProgram,
        EnDisMenu,
        EnDisToolstrip,
        EnDisMenToolstrip
    }
}
