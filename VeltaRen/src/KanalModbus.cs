/*
 * KANALMODBUS is a plain value struct of Modbus channel fields; every field is public, unchecked,
 * and kept out of COM.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    [ComVisibleAttribute(false)]
    public struct KANALMODBUS
    {
        public String EngineeringName;
        public UInt16 SpeicherAdresse;
        public Byte Bit;
        public Byte ReadCode;
        public Byte WriteCode;
        public Byte Canonialtype;
        public Byte Format;
        public Byte NoDec;
    }
}
