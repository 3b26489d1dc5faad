/*
 * KANALISO1745 is a plain value struct of public fields, hidden from COM, with no methods or
 * validation.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisibleAttribute(false)]
    public struct KANALISO1745
    {
        public String EngineeringName;
        public short Funktionsblocknummer;
        public short Funktionsnummer;
        public short Code;
        public Byte Bit;
        public byte B1Format;
        public byte ArrayPosition;
    }
}
