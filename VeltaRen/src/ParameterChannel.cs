/*
 * Groups eleven public numeric fields in a value struct; unlike the Kanal structs, it carries no
 * ComVisible attribute.
 */
using System;

namespace VeltaRen
{
    public struct PARAMETERCHANNEL
    {
        public Int16 nAdr;
        public Int16 nCode;
        public Int16 nFBnr;
        public Int16 nFKTnr;
        public Int16 nTYPnr;
        public Int16 nAnzReal;
        public Int16 nAnzInt;
        public UInt16 usDevNumber;
        public UInt16 usDatenTyp;
        public UInt16 usMemAddrOffset;
        public Byte bHiLoPar;
    }
}
