/*
 * Fixed numeric codes for function types with their matching names; each sz constant pairs with
 * the numeric code of the same name, and NONE has no name.
 */
using System;

namespace GardeRen
{
  public class MSIFUNCTIONS
    {
        public const ushort NONE = 0;
        public const ushort WRITEVALUE = 1;
        public const ushort WRITEDIFFERENTVALUE = 2;
        public const ushort WRITEVALUEONCONDITION = 3;
        public const ushort DYNAMICLIMITS1 = 4;
        public const ushort DYNAMICLIMITS2 = 5;
        public const ushort USEGOODVALUE = 6;

        public const String szWRITEVALUE = "WriteValue";
        public const String szWRITEDIFFERENTVALUE = "WriteDifferentValue";
        public const String szWRITEVALUEONCONDITION = "WriteValueOnCondition";
        public const String szDYNAMICLIMITS1 = "DynamicLimits1";
        public const String szDYNAMICLIMITS2 = "DynamicLimits2";
        /// <summary>
        /// The name for USEGOODVALUE does not follow its constant name.
        /// </summary>
        public const String szUSEGOODVALUE = "1Of2";
    }
}
