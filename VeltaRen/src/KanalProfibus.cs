/*
 * KANALPROFIBUS is a value struct hidden from COM; every field is a value type, so a copy is fully
 * independent.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisibleAttribute(false)]
    public struct KANALPROFIBUS
    {
        public UInt16 usMemAddr;
        public Byte bitNr;
        public Int16 iFormat;
        public Int16 NoDec;
        public Byte ReadWrite;
    }
}
