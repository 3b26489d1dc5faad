/*
 * Wraps a single string, OPCItem, in a value struct hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisibleAttribute(false)]
    public struct KANALOPC
    {
        public String OPCItem;
    }
}
