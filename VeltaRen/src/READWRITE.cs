/*
 * Eight public value-type fields in a struct hidden from COM; assigning it copies every field.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisibleAttribute(false)]
    public struct READWRITE
    {
        public Int16 addr;
        public Int16 rFunc;
        public Int16 wFunc;
        public UInt16 memAddr;
        public Int16 noWords;
        public Int16 iFormat;
        public Byte Bit;
        public Byte NoDec;
    }
}
