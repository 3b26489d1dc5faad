/*
 * Provides an empty class with only a parameterless constructor, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisible(false)]
    public class Canbus
    {
        public Canbus()
        {
        }
    }
}
