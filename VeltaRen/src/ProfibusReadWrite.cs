/*
 * Value struct hidden from COM; it repeats KANALPROFIBUS's five fields in the same order, preceded
 * by addr.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisibleAttribute(false)]
    public struct PROFIBUSREADWRITE
    {
        public Int16 addr;
        public UInt16 usMemAddr;
        public Byte bitNr;
        public Int16 iFormat;
        public Int16 NoDec;
        public Byte ReadWrite;
    }
}
