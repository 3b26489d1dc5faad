namespace SytaLin
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Runtime.InteropServices;

    /*
     * @class   ------->LizenzNummer
     * @description------->class to validate license number
     * 
     * @method  ------->LizenzNummer
     * @description   ------->Constructor
     * @return                 ------->N/A.
     * 
     * @method  ------->MakeLicenseNo
     * @description   ------->Converts the license number from Generator to 
     *                          8-byte string
     * @return                 ------->Returns 8 byte array.
     * 
     * @method  ------->ExtractLicenseNo
     * @description   ------->Extract the license information from 8byte string
     * @return                 ------->N/A.
     * 
     * @method  ------->CheckIfExpired
     * @description   ------->Checks whether the time strip of the license number
     *                          is more than one month
     * @return                 ------->bool
     * 
     * @method  ------->GetBytesFromHexString
     * @description   ------->Gets the string from license code generator as 8 byte
     *                          string array
     * @return                 ------->Returns byte array.
     * 
     * @method  ------->ValidateLicenseNo
     * @description   ------->Validates the LIcense by passing uint as argument
     * @return                 ------->returns value as per calling function
     * 
     * @method  ------->ValidateLicenseNo
     * @description   ------->Validates the LIcense by passing string as argument
     * @return                 ------->returns value as per calling function
     *
     * @method  ------->ValidateLicNo
     * @description   ------->Validates the LIcense
     * @return                 ------->returns value as per calling function
     * 
     */


    [ComVisible(false)]
    public class LizenzNummer
    {
        //constructor of the class
        public LizenzNummer()
        {
            //no code
        }

        //Member Functions

        /*
         * @method          ------->MakeLicenseNo
         * @description     ------->Converts the license number from Generator
         *                          to 8-byte string
         * @param1          ------->Type:   UInt32
         *                  Desc:   License Number from license generator
         * 
         * 
         * @return          ------->Type:   byte array
         *                  Desc:   Returns 8-byte string array
         */
        public byte[] MakeLicenseNo(UInt32 uiLicCode)
        {
            // BitArray takes bit 0 from the lowest bit of byte 0, so on a little-endian machine
            // bit n of the array is bit n of the value.
            byte[] bytesLic = BitConverter.GetBytes(uiLicCode);
            
            DateTime dtOfDate = DateTime.Now;
            // Only the low 32 bits of Ticks are kept. These wrap every 2^32 * 100 ns, about 429
            // seconds.
            UInt32 uiTime = (UInt32)(dtOfDate.Ticks & 0x00000000FFFFFFFF);

            byte[] bytesTime = BitConverter.GetBytes(uiTime);

            BitArray bitLic = new BitArray(bytesLic);
            BitArray bitTime = new BitArray(bytesTime);

            BitArray bitLicenseNo = new BitArray(64, false);

            int nCountLic = 0;
            int nCountTime = 0;
            int nCountLicenseCode = 0;
             
            // Both tables sum to 32, so the code is 3 licence bits, 3 time bits, 4 licence, 10
            // time, 10 licence, 6 time, 9 licence, 9 time, 6 licence, 4 time, which fills exactly
            // 64 bits. ExtractLicenseNo and CheckIfExpired read with the same tables, so a change
            // here must be made in all three places.
            int[] nLicCount = { 3, 4, 10, 9, 6 };
            int[] nTimeCount = { 3, 10, 6, 9, 4 };
          

            // The length checks cap the loop at the five table entries.
            for (int i = 0; (i < 5)&&(i < nLicCount.Length)&&(i<nTimeCount.Length); i++)
            {
                

                for (int j = 0; j < nLicCount[i]; j++)
                {
                    bitLicenseNo.Set(nCountLicenseCode, bitLic.Get(nCountLic));
                    nCountLicenseCode++;
                    nCountLic++;
                }

                for (int k = 0; k < nTimeCount[i]; k++)
                {
                    bitLicenseNo.Set(nCountLicenseCode, bitTime.Get(nCountTime));
                    nCountLicenseCode++;
                    nCountTime++;
                }
            }
           
            byte[] bytesLicenseCode = new byte[8];
            bitLicenseNo.CopyTo(bytesLicenseCode, 0);

            return bytesLicenseCode;
           
        }
        /*
         * @method          ------->ExtractLicenseNo
         * @description     ------->Extracts the License Number from  8-byte
         *                          string array
         * @param1          ------->Type:   byte array
         *                  Desc:   byte array (8-byte array) of license code
         * @param2          ------->Type:   UInt32
         *                  Desc:   Reference of license number (Unit32)
         *                          
         * 
         * 
         * @return          ------->Type:   
         *                  Desc:   Void   
         */
        public void ExtractLicenseNo(byte[] bytesLicenseCode, ref UInt32 uiLicenseNo)
        {
            BitArray bitLicenseNo = new BitArray(32, false);
            BitArray bitTime = new BitArray(32, false);
            BitArray bitLicenseCode = new BitArray(bytesLicenseCode);

            UInt32 uiTime = 0;
            
            int nCount = 0;
            int nCountLicense = 0;
            int nCountTime = 0;

            int[] nLicCount = { 3, 4, 10, 9, 6 };
            int[] nTimeCount = { 3, 10, 6, 9, 4 };


            // The bound of 8 never applies, because the five-entry tables end the loop first. The
            // input must hold at least 8 bytes, otherwise Get throws, and any extra bytes are
            // ignored.
            for (int i = 0; (i < 8) && (i < nLicCount.Length) && (i < nTimeCount.Length); i++)
            {
                

                for (int j = 0; j < nLicCount[i]; j++)
                {
                    bitLicenseNo.Set(nCountLicense, bitLicenseCode.Get(nCount));
                    nCount++;
                    nCountLicense++;
                }

                for (int k = 0; k < nTimeCount[i]; k++)
                {
                    bitTime.Set(nCountTime, bitLicenseCode.Get(nCount));
                    nCount++;
                    nCountTime++;
                }
            }
           
            byte[] bytesLicenseno = new byte[4];
            bitLicenseNo.CopyTo(bytesLicenseno, 0);
            uiLicenseNo = BitConverter.ToUInt32(bytesLicenseno, 0);

            bytesLicenseno = new byte[4];
            bitTime.CopyTo(bytesLicenseno, 0);

            uiTime = BitConverter.ToUInt32(bytesLicenseno, 0);
        }
        /*
         * @method          ------->CheckIfExpired
         * @description     ------->Checks for Timestamp in the license code
         *                          whether it is expired or not 
         * @param1          ------->Type:   byte array
         *                  Desc:   byte array (8-byte array) of license code
         * @param2          ------->Type:   uint
         *                  Desc:   reference uint to store the remsaining days
         *                          
         * 
         * 
         * @return          ------->Type:   bool
         *                  Desc:   true   : when timestamp is not expired
         *                          false  : timesstamp is expired   
         */
        public bool CheckIfExpired(byte[] bytesLicenseCode, ref UInt32 uiRemainingDays)
        {
            BitArray bitLicenseNo = new BitArray(32, false);
            BitArray bitTime = new BitArray(32, false);
            BitArray bitLicenseCode = new BitArray(bytesLicenseCode);
            UInt32 uiTime = 0;
            int nCount = 0;
            int nCountLicCode = 0;
            int nCountTime = 0;

            int[] nLicCount = { 3, 4, 10, 9, 6 };
            int[] nTimeCount = { 3, 10, 6, 9, 4 };

            // The input must hold at least 8 bytes, otherwise Get throws.
            for (int i = 0; (i < 8) && (i < nLicCount.Length) && (i < nTimeCount.Length); i++)
            {
                

                for (int j = 0; j < nLicCount[i]; j++)
                {
                    bitLicenseNo.Set(nCountLicCode, bitLicenseCode.Get(nCount));
                    nCount++;
                    nCountLicCode++;
                }

                for (int k = 0; k < nTimeCount[i]; k++)
                {
                    bitTime.Set(nCountTime, bitLicenseCode.Get(nCount));
                    nCount++;
                    nCountTime++;
                }
            }
           
            //first 32 one is license no.
            byte[] bytesLicenseno = new byte[4];
            bitLicenseNo.CopyTo(bytesLicenseno, 0);

            //second 32 bit is the time value.

            bytesLicenseno = new byte[4];
            bitTime.CopyTo(bytesLicenseno, 0);
            uiTime = BitConverter.ToUInt32(bytesLicenseno, 0);


            // The time word is read as year in the low 16 bits, month in the next 8 and day in the
            // top 8. A month or day outside the calendar makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            int nYear   = (int)uiTime & 0x0000FFFF;
            int nMonth  = ((int)uiTime & 0x00FF0000) >> 16;
            int nDay    = (int)((uiTime & 0xFF000000) >> 24);

            DateTime dtOrg = new DateTime(nYear, nMonth, nDay);

            DateTime dtNow = DateTime.Now;

            TimeSpan dtSpan = dtNow.Subtract(dtOrg);

            // TimeSpan.Days truncates toward zero, so a stored date up to one day ahead still
            // counts as day 0. A stored date 12 days back leaves 18 remaining days.
            if (dtSpan.Days >= 0 && dtSpan.Days <= 30)
            {
                uiRemainingDays = (UInt32)(30 - dtSpan.Days);
                return true;
            }
            else
            {
                uiRemainingDays = 0;
                return false;
            }
           
        }
        /*
         * @method          ------->GetBytesFromHexString
         * @description     ------->Gets the string from license code generator
         *                          as 8 byte string array
         * @param1          ------->Type:   string
         *                  Desc:   String of License code
         *                          
         * 
         * 
         * @return          ------->Type:   byte array
         *                  Desc:   return byte array (8 byte string)        
         */
        public byte[] GetBytesFromHexString(String strVal)
        {
            //Enron License check
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            // Upper-casing lets lowercase hex digits parse the same as uppercase.
            string upper = strVal.ToUpper();
            byte[] temp = encoding.GetBytes(upper);

            // Two characters make one byte, so a trailing odd character is ignored.
            byte[] rtnBytes = new byte[temp.Length / 2];

            byte newByte;
            int indxBytes = 0;

            for (int i = 0; i < rtnBytes.Length; i++)
            {
                for (int j = 0; (indxBytes <= temp.Length - 1) && j < 2; j++, indxBytes++)
                {

                    // 0x30 is ASCII '0' and 0x41 is ASCII 'A', so only 0-9 and A-F are accepted as
                    // digits.
                    if (((temp[indxBytes] - 0x30) <= 9)
                        && (temp[indxBytes] >= 0x30))
                    {
                        newByte = (byte)(temp[indxBytes] - 0x30);
                    }
                    else if ((temp[indxBytes] >= 0x41)
                        && ((temp[indxBytes] - 0x41) <= 5))
                    {
                        newByte = (byte)(temp[indxBytes] - 0x41 + 10);
                    }
                    else
                    {
                        break;
                    }
                    // The high nibble comes first. For example, "1F" gives 1 * 16 + 15 = 31.
                    rtnBytes[i] = (byte)(rtnBytes[i] * 16 + newByte);
                }

            }

            return rtnBytes;
        }

        /*
         * @method          ------->ValidateLicenseNo
         * @description     ------->Validates the license No. passed as 
         *                          UINT
         * @param1          ------->Type:   UInt32
         *                  Desc:   license number, called from Config UI
         * 
         * 
         * 
         * @return          ------->Type:   short
         *                  Desc:   4 for Any License
         *                          1 for Permanent
         *                          0 for invalid license
         */
        public short ValidateLicenseNo(UInt32 uiLicenseNo)
        {
            return ValidateLicNo(uiLicenseNo);
        }
        /*
         * @method          ------->ValidateLicenseNo
         * @description     ------->Checks whether the license is valid or not
         *                          passed as String
         * @param1          ------->Type:   string
         *                  Desc:   string license number, passed from older files
         *                          through utilies.dll
         * 
         * @return          ------->Type:   short
         *                  Desc:   serves as return type to flag license type
         *                          4 for Any License
         *                          1 for Permanent
         *                          0 for invalid license
         */
        public short ValidateLicenseNo(string sLicenseNo)
        {
            UInt32 uiLicenseNo = 0;

            // Only the first character is tested. Char.IsNumber also accepts Unicode numerals, and
            // leading spaces make this return 0.
            if ( sLicenseNo == null || sLicenseNo.Trim().Length <= 0 || Char.IsNumber(sLicenseNo,0) == false)
            {
                return (short)0;
            }

            
            // Convert.ToUInt32 throws FormatException on any later non-digit and OverflowException
            // above 4294967295.
            uiLicenseNo = Convert.ToUInt32(sLicenseNo, 10);

            return ValidateLicNo( uiLicenseNo );
        }

        /*
         * @method          ------->ValidateLicNo
         * @description     ------->Checks whether the license is valid or not
         * @param1          ------->Type:   UInt32
         *                  Desc:   license number
         * 
         *                          
         * 
         * 
         * @return          ------->Type:   short
         *                  Desc:   serves as return type to flag license type
         *                          4 for Any License
         *                          1 for Permanent
         *                          0 for invalid license
         */
        private short ValidateLicNo(UInt32 uiLicenseNo)
        { 
            UInt32 uiValidateLice = uiLicenseNo;
            byte ucValidateCode = (byte)(uiLicenseNo & 0x0000000F);

            // The low nibble must be 1. Any other value rejects the number before the other fields
            // are read.
            if (ucValidateCode != 01)
            {
                return (short)0;
            }

            // Bits 0-3 hold the check nibble, bits 4-8 the licence type, bits 9-24 are skipped,
            // and bits 25-31 hold the version. For example, 0x02000041 gives check 1, type 4 and
            // version 1, so it returns 4.
            uiValidateLice = uiLicenseNo >> 4;

            byte ucLicenseType = (byte)(uiValidateLice & 0x0000001F);

            uiValidateLice = uiValidateLice >> 5;

            uiValidateLice = uiValidateLice >> 16;

            byte ucVersionCode = (byte)(uiValidateLice & 0x0000007F);

            // Only types 2 and 4 with a non-zero version pass. Type 4 returns 4 and type 2 returns
            // 1.
            if (ucLicenseType == 02 || ucLicenseType == 04)
            {
                if (ucVersionCode == 0)
                {
                    return (short)0;
                }
            }
            else
            {
                return (short)0;
            }

            if (ucLicenseType == 4)
            {
                return (short)4;
            }
 
            return (short)1;
        }
    }
}
