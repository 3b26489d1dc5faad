/*
 * Structs holding block data and ISO1745 access fields; C# structs default to sequential layout,
 * so field order fixes their marshalled layout.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    #region for Parameter
    [ComVisibleAttribute(false)]
    public struct ICS_FB_RB
    {
	    public Byte data_block_typ;
	    public Byte block_nr;
	    public Byte fb_typ_nr;
        public Byte nr_real;
        /// <summary>
        /// ByValArray with SizeConst 50 embeds each array inline as 50 elements, whatever nr_real
        /// or nr_int hold; both stay null until assigned.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public float[] data_real;
	    public Byte nr_int;
	    public Byte dummy;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public Int16[] data_int;
    }
    #endregion

    [ComVisibleAttribute(false)]
    public struct PCI_BLOCK_0
    {
        public Byte state_1;
        public Byte state_2;
        public Byte state_3;
        public Byte vod_in;
        public float[] data_real;
    }

    /// <summary>
    /// Value struct of twelve public fields, hidden from COM.
    /// </summary>
    [ComVisibleAttribute(false)]
    public struct ISO1745READWRITE
    {
        public Int16 devType;
        public Int16 addr;
        public Int16 fbNr;
        public Int16 fNr;
        public Int16 code;
        public Byte bitNr;
        public Byte Float_Int;
        public Int16 pos;
        public Int16 vod;
        public Int16 iFormat;
        public Int16 NoDec;
        public Byte ReadWrite;
    }
}
