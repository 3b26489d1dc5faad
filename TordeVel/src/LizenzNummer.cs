/*
 * Validates and encodes numeric license codes for several software types, and provides a factory
 * that picks an OPC server class by URL scheme. MakeLicenseNo builds issued codes of eight bytes
 * by interleaving a 32-bit license number with 32 bits of the current tick count. ExtractLicenseNo
 * and CheckIfExpired undo that interleaving using the same chunk tables. ValidateLicenseNo parses
 * a number and first lets CheckForSpecialLicNo match it against fixed codes, decoded through
 * GetBytesFromHexString and ExtractLicenseNo, or against the native license check. Otherwise it
 * unpacks the type, item-count and option fields and checks them against the software type given
 * to the constructor.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace TordeVel
{
	/// <summary>
	/// Summary description for LizenzNummer.
	/// </summary>
	[ComVisible(false)]
	public class LizenzNummer
	{
		#region License-Types

		/// <summary>
		/// Values of the 5-bit license-type field read by ValidateLicNo. DEMO_LICNO and DEMO2_LICNO
		/// double as that method's return codes for demo licenses, and DEMO2_LICNO also selects the
		/// future-date rule in CheckIfExpired.
		/// </summary>
		private const byte SERVERPMA_LICNO = 1;	
		private const byte SERVERW_LICNO = 2; 
		private const byte VISUandSERVER_LICNO = 3; 
		private const byte DEMO_LICNO = 4;		
		private const byte DIFFUSION_LICNO = 5;	
		private const byte SERVERNICE_LICNO = 6;
		private const byte VISUNICE_LICNO = 7;
		private const byte MSIPRGEDVERS4_LICNO = 11;
		private const byte DEMO2_LICNO = 20;		
		private const byte BLUEEDIT_LICNO = 255;

		/// <summary>
		/// Result flags of the native check dialog. CheckRENNEDORLicense treats 0 and 1 as full
		/// success and tests the LIMITED and EXPIRED bits with masks, so a status of 6 counts as
		/// expired.
		/// </summary>
		private const Int16 RENNEDOR_LICENSE_OK = 0;
		private const Int16 RENNEDOR_LICENSE_INTERNAL = 1;
		private const Int16 RENNEDOR_LICENSE_LIMITED = 2;
		private const Int16 RENNEDOR_LICENSE_EXPIRED = 4;
		private const Int16 RENNEDOR_LICENSE_INVALID = 8;
		private const Int16 RENNEDOR_LICENSE_NOTFOUND = 16;
		#endregion

		#region External RENNEDOR LicenseHandling DLL Functions
		[DllImportAttribute("Licenc2E.dll", EntryPoint="LicenseCheckDialog")]
		private static extern Int16 LicenseCheckDialog(UInt32 hinstApplication, IntPtr hwndParent, Int16 Language, Int16 ProductCode, Byte[] lpszName, Int16 Mask);

		[DllImportAttribute("Licenc2E.dll", EntryPoint="LicenseInfoDialog")]
		private static extern Int16 LicenseInfoDialog(UInt32 hinstApplication, IntPtr hwndParent, Int16 Language, Int16 ProductCode);
		#endregion
		
		/// <summary>
		/// Selects the rule set in ValidateLicNo and CheckForSpecialLicNo by exact, case-sensitive
		/// comparison. A value matching none of the listed types skips every type and option check.
		/// </summary>
		private string m_szSoftwareType = "";
		/// <summary>
		/// Any culture containing "DE" in any case, such as "de-AT", gives language 0 to the native
		/// dialogs; anything else gives 1.
		/// </summary>
		private string m_CultureString = "de";

		public LizenzNummer(string szSoftwareType, string CultureString)
		{
			this.m_szSoftwareType = szSoftwareType;
			this.m_CultureString = CultureString;

		}

		/// <summary>
		/// Opens the native information dialog with product code 32, no owner window and an
		/// instance handle of zero, since a default IntPtr converts to 0. The dialog's status is
		/// returned unchanged.
		/// </summary>
		public Int16 ShowRennedorLicense()
		{
			UInt32 hdle;
			IntPtr prnt;
			short langu;

			IntPtr hndle = new System.IntPtr();
			hdle = Convert.ToUInt32(hndle.ToInt32());
			prnt = IntPtr.Zero;
			langu = (short) 0;
			if (this.m_CultureString.ToUpper().IndexOf("DE") == -1) langu = (short) 1;
			return LicenseInfoDialog(hdle , prnt, langu, 32);
		}

		/// <summary>
		/// Alternates chunks of the license number's bits with chunks of the low 32 bits of
		/// DateTime.Now.Ticks. Two calls for the same number therefore almost always give different
		/// bytes, while the number stays recoverable.
		/// </summary>
		public byte[] MakeLicenseNo(uint uiLicCode)
		{
			byte[] licnoArray = BitConverter.GetBytes(uiLicCode);
			DateTime currDateTime = System.DateTime.Now;
			uint tickTime = (uint) (currDateTime.Ticks & 0x00000000FFFFFFFF);

			byte[] intArray = BitConverter.GetBytes(tickTime);

			BitArray licenseBits = new BitArray(licnoArray);
			BitArray intBits = new BitArray(intArray);
			BitArray resultBits = new BitArray(64, false);
			int cntIntBits=0 ;
			int cntLicenseBits=0;
			int cntResultBits=0;
			
			// License chunks 3,4,10,9,6 and time chunks 3,10,6,9,4 each sum to 32 and fill all 64
			// result bits: result bits 0-2 are license bits 0-2, bits 3-5 are time bits 0-2, bits
			// 6-9 are license bits 3-6, and so on. ExtractLicenseNo and CheckIfExpired repeat
			// these tables and must change with them.
			int[] licenseArray = new int[5] {3, 4, 10, 9, 6};
			int[] intBitsArray = new int[5] {3, 10, 6, 9, 4};
			for (int outer=0; outer<5 && outer<licenseArray.Length && outer<intBitsArray.Length; outer++)
			{
				for (int i1=0; i1<licenseArray[outer]; i1++)
				{
					resultBits[cntResultBits] = licenseBits[cntLicenseBits];
					cntResultBits++;
					cntLicenseBits++;
				}
				for (int i2=0; i2<intBitsArray[outer]; i2++)
				{
					resultBits[cntResultBits] = intBits[cntIntBits];
					cntResultBits++;
					cntIntBits++;
				}
			}
			// BitArray bit 0 lands in the lowest bit of byte 0, and BitConverter follows the
			// machine's byte order. So license number 1 on a little-endian machine sets the lowest
			// bit of resultBytes[0].
			byte[] resultBytes = new byte[8];
			resultBits.CopyTo(resultBytes, 0);
			return resultBytes;
		}

		/// <summary>
		/// Walks the same chunk tables as MakeLicenseNo and gathers the license chunks into
		/// tmpBits, which is returned through the ref argument. The input needs at least 8 bytes,
		/// since fewer cause an out-of-range index on codeBits; bytes past the eighth are ignored.
		/// </summary>
		public void ExtractLicenseNo(byte[] bytesLicenseCode, ref uint uiLicenseNo)
		{
			BitArray tmpBits = new BitArray(32, false);
			BitArray tmpBits2 = new BitArray(32, false);
			BitArray codeBits = new BitArray(bytesLicenseCode);
			int tmpCnt = 0;
			int tmpCnt2 = 0;
			int codeCnt = 0;
			
			int[] licenseArray = new int[5] {3, 4, 10, 9, 6};
			int[] tmpBitsArray = new int[5] {3, 10, 6, 9, 4};
			for (int outer=0; outer<8 && outer<licenseArray.Length && outer<tmpBitsArray.Length; outer++)
			{
				for (int i1=0; i1<licenseArray[outer]; i1++)
				{
					tmpBits.Set(tmpCnt, codeBits[codeCnt]);
					codeCnt++;
					tmpCnt++;
				}
				for (int i2=0; i2<tmpBitsArray[outer]; i2++)
				{
					tmpBits2.Set(tmpCnt2, codeBits[codeCnt]);
					codeCnt++;
					tmpCnt2++;
				}
			}
			byte[] tmprByteArray = new byte[4];
			tmpBits.CopyTo(tmprByteArray, 0);
			uiLicenseNo =  BitConverter.ToUInt32(tmprByteArray,0);

			tmprByteArray = new byte[4];
			tmpBits2.CopyTo(tmprByteArray, 0);
			uint uiTimeBits =  BitConverter.ToUInt32(tmprByteArray,0);

		}

		public
			bool CheckIfExpired(byte[] bytesLicenseCode, ref uint uiRemainingDays, short nDemoVersion)
		{
			BitArray tmpBits = new BitArray(32, false);
			BitArray tmpBits2 = new BitArray(32, false);
			BitArray codeBits = new BitArray(bytesLicenseCode);
			int tmpCnt = 0;
			int tmpCnt2 = 0;
			int codeCnt = 0;

			int[] licenseArray = new int[5] {3, 4, 10, 9, 6};
			int[] tmpBitsArray = new int[5] {3, 10, 6, 9, 4};

			uint licenseTime = 0;

			for (int outer=0; outer<8 && outer<licenseArray.Length && outer<tmpBitsArray.Length; outer++)
			{
				for (int i1=0; i1<licenseArray[outer]; i1++)
				{
					tmpBits.Set(tmpCnt, codeBits[codeCnt]);
					codeCnt++;
					tmpCnt++;
				}
				for (int i2=0; i2<tmpBitsArray[outer]; i2++)
				{
					tmpBits2.Set(tmpCnt2, codeBits[codeCnt]);
					codeCnt++;
					tmpCnt2++;
				}
			}

			byte[] tmprByteArray = new byte[4];
			tmpBits.CopyTo(tmprByteArray, 0);

			tmprByteArray = new byte[4];
			tmpBits2.CopyTo(tmprByteArray, 0);
			licenseTime =  BitConverter.ToUInt32(tmprByteArray,0);

			// The time half is split into a 16-bit low field, an 8-bit middle field and an 8-bit
			// top field. The DateTime constructor throws ArgumentOutOfRangeException when the
			// three values do not form a valid date.
			int day = (int)( licenseTime & 0x0000FFFF ) ;
			int month = (int)(( licenseTime & 0x00FF0000 ) >> 16) ;
			int year = (int)(( licenseTime & 0xFF000000 ) >> 24) ;
			

			DateTime v_LicenseDate = new DateTime(day,month,year);
			DateTime CurrentDateTime = System.DateTime.Now;

			// A date still in the future fails at once, except for DEMO2_LICNO, which continues to
			// the countdown branches.
			if( CurrentDateTime < v_LicenseDate && nDemoVersion != DEMO2_LICNO )
			{
				uiRemainingDays = 0;
				return false;
			}
			TimeSpan LicenseSpan = CurrentDateTime.Subtract(v_LicenseDate);
			// Example: 10 whole days after the date gives 20 remaining days and true, while 31
			// days gives false. TimeSpan.Days truncates, so 30.9 days still passes with 0
			// remaining.
			if (LicenseSpan.Days >= 0 && LicenseSpan.Days <= 30)
			{
				uiRemainingDays = (uint) (30 - LicenseSpan.Days);
				return true;
			}
			// Only reached for DEMO2_LICNO with a future date, because a Days value of 0 was
			// already caught above. A date 5.5 days ahead gives Days -5 and 5 remaining days.
			if (LicenseSpan.Days <= 0 && nDemoVersion == DEMO2_LICNO)
			{
				uiRemainingDays = (uint) (-LicenseSpan.Days);
				return true;
			}
			uiRemainingDays = 0;
			return false;
		}

		/// <summary>
		/// Turns pairs of hex digits in either case into bytes, high digit first: "0aFF" gives
		/// {0x0A, 0xFF}. An odd final digit is dropped, because the array has Length/2 entries.
		/// </summary>
		public byte[] GetBytesFromHexString(string strVal)
		{

			ASCIIEncoding encoding = new ASCIIEncoding();
			string strVal2 = strVal.ToUpper();
			byte[] testBytes = encoding.GetBytes(strVal2);
			byte[] resultVal = new byte[testBytes.Length/2];

			int cntVal = 0;
			for (int i1=0;i1<resultVal.Length; i1++ )
			{
				byte byteTmp;
				for (int i2=0; ((cntVal <= (testBytes.Length-1)) && (i2 < 2)); i2++, cntVal++ )
				{
					// A character other than 0-9 or A-F ends the inner loop without advancing
					// cntVal, so every following byte stops at the same character and stays 0. For
					// example, "1G23" gives {0x01, 0x00}.
					if ((testBytes[cntVal] >= '0') && (testBytes[cntVal] <= '9' ))
					{
						byteTmp = (byte) (testBytes[cntVal]-(byte)'0');
					}
					else if ((testBytes[cntVal] >= 'A') && (testBytes[cntVal] <= 'F' ))
					{
						byteTmp = (byte) (testBytes[cntVal]-(byte)'A'+10);
					}
					else
						break;
					resultVal[i1] = (byte) (resultVal[i1]*16 + byteTmp ) ;
				}
			}
			return resultVal;
		}

		public Int16 ValidateLicenseNo(uint uiLicenseNo, ref UInt16 usMaxItems, ref Byte bOptionen)
		{
			return ValidateLicNo(uiLicenseNo, ref usMaxItems, ref bOptionen);
		}

		/// <summary>
		/// Returns 0 for null, blank input, or a first character that is not numeric, such as a
		/// leading space. Otherwise Convert.ToUInt32 parses in base 10 and throws FormatException
		/// for bad characters later in the string, or OverflowException for values above
		/// 4294967295.
		/// </summary>
		public Int16 ValidateLicenseNo(string sLicenseNo, ref UInt16 usMaxItems, ref Byte bOptionen)
		{
			uint uiLicenseNo = 0 ;
			if (sLicenseNo == null)
				return 0;
            if (sLicenseNo.Trim().Length <= 0)
                return 0;
            if (!Char.IsNumber(sLicenseNo, 0))
                return 0;
			uiLicenseNo = Convert.ToUInt32(sLicenseNo, 10);
			return ValidateLicNo(uiLicenseNo, ref usMaxItems, ref bOptionen);
		}

		/// <summary>
		/// Returns 0 for rejection, 4 for a demo, 20 for the second demo kind, 1 for a full
		/// license, or a special code's own result. usMaxItems and bOptionen are first reset to 16
		/// and 0 by CheckForSpecialLicNo.
		/// </summary>
		private Int16 ValidateLicNo(uint uiLicenseNo, ref UInt16 usMaxItems, ref Byte bOptionen)
		{
			uint remainingBits = uiLicenseNo;
			
			Byte licenseNoType;
			
			licenseNoType = (byte) (uiLicenseNo & 0x0000000F);
			Int16 spcLicRes = CheckForSpecialLicNo(uiLicenseNo, ref usMaxItems, ref  bOptionen);
			// A match among the fixed codes decides the result: 9999, the native check's refusal,
			// maps to 0, while 1, 4, 17 and 99 pass through with the items and options
			// CheckForSpecialLicNo set.
			if (spcLicRes > 0)
			{
				if (spcLicRes == 9999)
					return (0);
				else
					return (spcLicRes);
			}

			// Ordinary numbers start from 32 items and must carry 1 in their lowest four bits.
			usMaxItems = 32;
			if (licenseNoType != 1)
			{
				return (0);
			}

			//Shift remaining 4 Bits
			remainingBits = uiLicenseNo >> 4 ;

			// Bits 0-3 are the marker, 4-8 the license type, 9-24 the item count and 25-31 the
			// options. Example: 1 + (2<<4) + (100<<9) + (1<<25) = 33605665 gives type 2, 100 items
			// and options 1, which "MSIOPCSERVER" accepts with 100 items and result 1.
			byte bLicenseType = (byte) (remainingBits & 0x0000001F) ;

			//Shift remaining 5 Bits
			remainingBits = remainingBits >> 5;
			ushort usItemsTmp = (ushort) (remainingBits & 0x0000FFFF);

			//Shift remaining 16 Bits
			remainingBits = remainingBits >> 16;
			Byte optionenTmp = (byte) (remainingBits & 0x0000007F);


			// For these two types, a type-1 license must carry exactly 4096 or 10000 items, the
			// options field must be exactly 1, and bOptionen is left at 0.
			if (((m_szSoftwareType == "MSIOPCSERVER_RENNEDOR") || (m_szSoftwareType == "MSIOPCSERVER_RENNEDOR_X"))  )
			{
				if ((bLicenseType != SERVERPMA_LICNO) && ( bLicenseType != DEMO_LICNO ) && (bLicenseType != DEMO2_LICNO))
				{
					return (0);
				}
			
				if ((bLicenseType == (Byte) 1) && (usItemsTmp != 4096) && (usItemsTmp != 10000))
				{
					return (0);
				}

				if (optionenTmp != 1)
				{
					return (0);
				}

			}
			else if ((m_szSoftwareType == "MSIOPCSERVER") || (m_szSoftwareType == "MSIOPCSERVER_X"))
			{
				// Any nonzero option field passes here, but bOptionen is not filled in, unlike the
				// branches below.
				if ((bLicenseType != SERVERW_LICNO) && ( bLicenseType != DEMO_LICNO ) && (bLicenseType != DEMO2_LICNO))
				{
					return (0);
				}
			
				if (optionenTmp == 0)
				{
					return (0);
				}
			}
			else if (m_szSoftwareType == "PELRAVEL-NICE-SERVER" )
			{
				if ((bLicenseType != SERVERNICE_LICNO) && (bLicenseType != VISUandSERVER_LICNO) && ( bLicenseType != DEMO_LICNO ) 
					&& (bLicenseType != DEMO2_LICNO) && (bLicenseType != MSIPRGEDVERS4_LICNO))
				{
					return (0);
				}
			
				if (optionenTmp == 0)
				{
					return (0);
				}

				// Only this branch and the later ones hand the option bits back to the caller.
				bOptionen = (Byte) optionenTmp ;
			}
			else if (m_szSoftwareType == "PELRAVEL-NICE")
			{
				if ((bLicenseType != VISUandSERVER_LICNO) && (bLicenseType != VISUNICE_LICNO) && ( bLicenseType != DEMO_LICNO ) 
					&& (bLicenseType != DEMO2_LICNO))
				{
					return (0);
				}
			
				if (optionenTmp == 0)
				{
					return (0);
				}

				bOptionen = (Byte) optionenTmp ;
			}
			else if (m_szSoftwareType ==  "MSIMELRETRO")
			{
				if ((bLicenseType != DIFFUSION_LICNO) && ( bLicenseType != DEMO_LICNO ) 
					&& (bLicenseType != DEMO2_LICNO))
				{
					return (0);
				}
			
				if (optionenTmp == 0)
				{
					return (0);
				}

				bOptionen = (Byte) optionenTmp ;
			}
			else if ( (m_szSoftwareType == "BLUEEDIT") || (m_szSoftwareType == "BLUEEDIT_SERVER"))
			{
				// These types accept nothing beyond the native result handled in
				// CheckForSpecialLicNo.
				return (0);
			}
			else if (m_szSoftwareType == "MSIPRGEDVERS4" )
			{
				if ((bLicenseType != MSIPRGEDVERS4_LICNO) && ( bLicenseType != DEMO_LICNO ) 
					&& (bLicenseType != DEMO2_LICNO))
				{
					return (0);
				}
			
				if (optionenTmp == 0)
				{
					return (0);
				}

				bOptionen = (Byte) optionenTmp ;
			}
			
			// Demo item counts are clamped: above 1000 becomes 128 and below 12 becomes 12, so 500
			// stays 500 and 5 becomes 12.
			if (bLicenseType == DEMO_LICNO)
			{
				if (usItemsTmp > 1000)
				{
					usMaxItems = 128;
				}
				else if (usItemsTmp < 12)
					usMaxItems = 12;
				else
				{
					usMaxItems = usItemsTmp;
				}
				return (4);
			}
			else
			{
				if (bLicenseType == DEMO2_LICNO)
				{
					usMaxItems = usItemsTmp ;
					return (20);
				}
				else
				{
					
					usMaxItems = usItemsTmp ;
					return (1);
				}
			}
		}

		/// <summary>
		/// Compares the number against the license halves of fixed 8-byte codes for the current
		/// software type, or defers to the native dialog for BLUEEDIT and BLUEEDIT_SERVER. Returns
		/// 0 when nothing matches, and each fixed code is decoded again on every call.
		/// </summary>
		private Int16 CheckForSpecialLicNo(uint uiLicenseNo, ref UInt16 usMaxItems, ref Byte bOptionen)
		{
			uint usLicenseNoComp= 0 ;
			byte[] fixedLicenseNoArray;

			// These defaults reach the caller whenever a match returns without setting its own
			// values, as in the native-dialog path.
			usMaxItems = 16;
			bOptionen = 0;
			if (this.m_szSoftwareType == "MSIMELRETRO")
			{
				fixedLicenseNoArray = GetBytesFromHexString("99EA0304080088FF");
				ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
				if (uiLicenseNo == usLicenseNoComp)
				{
					bOptionen = (Byte) 4;
					return (1);
				}            
				{
					// A second fixed code returns 99, which ValidateLicNo passes through
					// unchanged.
					fixedLicenseNoArray = GetBytesFromHexString("9999999999999999");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						bOptionen = (Byte) 4;
						return (99);
					}            
				}            
            }
			else if ((m_szSoftwareType == "MSIOPCSERVER_RENNEDOR") || (m_szSoftwareType == "MSIOPCSERVER_RENNEDOR_X") )
			{
				fixedLicenseNoArray = GetBytesFromHexString("99EA0304080088FF");
				ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
				if (uiLicenseNo == usLicenseNoComp)
				{
					return (1);
				}            
			}
			else if ((m_szSoftwareType == "MSIOPCSERVER") || (m_szSoftwareType == "MSIOPCSERVER_X") )
			{
				fixedLicenseNoArray = GetBytesFromHexString("99EA0304080088FF");
				ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
				if (uiLicenseNo == usLicenseNoComp)
				{
					return (1);
				}            
				{
					fixedLicenseNoArray = GetBytesFromHexString("9999999999999999");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						usMaxItems = 1024 ;
						return (99);
					}
				}
			}
			else if (this.m_szSoftwareType == "PELRAVEL-NICE-SERVER")
			{
				fixedLicenseNoArray = GetBytesFromHexString("99EA0304080088FF");
				ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
				if (uiLicenseNo == usLicenseNoComp)
				{
					return (1);
				}            
				{
					fixedLicenseNoArray = GetBytesFromHexString("9999999999999999");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						usMaxItems = 1024 ;
						return (99);
					}
				}
				{
					// A third fixed code grants 10 items with result 17.
					fixedLicenseNoArray = GetBytesFromHexString("10121991ABCDEF09");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						usMaxItems = 10 ;
						return (17);
					}
				}				
            }
			else if (this.m_szSoftwareType == "PELRAVEL-NICE" )
			{
				fixedLicenseNoArray = GetBytesFromHexString("99EA0304080088FF");
				ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
				if (uiLicenseNo == usLicenseNoComp)
				{
					bOptionen = (Byte) 4;
					return (1);
				}            
				{
					fixedLicenseNoArray = GetBytesFromHexString("9999999999999999");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						bOptionen = (Byte) 4;
						usMaxItems = 1024 ;
						return (99);
					}
				}
			}
			// This starts a new if chain, but the software types above are distinct strings, so at
			// most one branch in the whole method runs.
			if (this.m_szSoftwareType == "MSIPRGEDVERS4")
			{
				fixedLicenseNoArray = GetBytesFromHexString("99EA0304080088FF");
				ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
				if (uiLicenseNo == usLicenseNoComp)
				{
					return (1);
				}            
				{
					fixedLicenseNoArray = GetBytesFromHexString("9999999999999999");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						return (99);
					}
				}
				{
					fixedLicenseNoArray = GetBytesFromHexString("10121991ABCDEF09");
					ExtractLicenseNo(fixedLicenseNoArray, ref usLicenseNoComp);
					if (uiLicenseNo == usLicenseNoComp)
					{
						usMaxItems = 10 ;
						return (17);
					}
				}
            }
			else if ( (m_szSoftwareType == "BLUEEDIT") || (m_szSoftwareType == "BLUEEDIT_SERVER"))
			{
				System.Int16 checkRennedorResult;
				// The possible results 1, 4 and 9999 are all positive, so for these types
				// ValidateLicNo always returns here and never reads the number's fields.
				checkRennedorResult = this.CheckRENNEDORLicense();
				return(checkRennedorResult);
			}
			return(0);
		}

		/// <summary>
		/// Runs the native check with product code 32, mask -1 and the ASCII bytes of the product
		/// string. It maps status 0 or 1 to 1, the LIMITED bit without the EXPIRED bit to 4, and
		/// anything else to 9999; so 2 gives 4, while 6 and 8 give 9999.
		/// </summary>
		public Int16 CheckRENNEDORLicense()
		{
			UInt32 hndle;
			Int16 val;
			string product = "BlueEdit";

			System.IntPtr hdle = new System.IntPtr();
			hndle = System.Convert.ToUInt32(hdle.ToInt32());

			val = 32;

			ASCIIEncoding encoding = new ASCIIEncoding();
			byte[] ProductArray;
			System.Int16 Lang = 0;
			System.Int16 RetVal;

			ProductArray = encoding.GetBytes(product);
			if (this.m_CultureString.ToUpper().IndexOf("DE") == -1) Lang = (short) 1;
			RetVal = LicenseCheckDialog(hndle, System.IntPtr.Zero, Lang, val, ProductArray, -1);
			if ((RetVal == RENNEDOR_LICENSE_OK) || (RetVal == RENNEDOR_LICENSE_INTERNAL)) return(1);

			if ((RetVal & RENNEDOR_LICENSE_LIMITED) == RENNEDOR_LICENSE_LIMITED)
			{
				if ((RetVal & RENNEDOR_LICENSE_EXPIRED) != RENNEDOR_LICENSE_EXPIRED)
				{
					return(4);
				}
			}
			return(9999);
		}

	}

	/// <summary>
	/// Maps an OPC URL scheme to a server wrapper: HTTP uses the XML factory for Data Access, while
	/// OPCDA, OPCAE, OPCHDA and OPCDX use the COM factory with the matching server class. A null
	/// URL throws ArgumentNullException, and any other scheme throws NotSupportedException carrying
	/// the scheme text.
	/// </summary>
	public class Factory
	{
		/// <summary>
		/// Creates and returns a factory for a specifed server URL.
		/// </summary>
		/// <param name="url">The url that identifies the server.</param>
		/// <returns>An object for connecting to the server.</returns>
		public static Opc.Server GetServerForURL(Opc.URL url)
		{					
			#region Preconditions

			if (url == null)
			{
				throw new ArgumentNullException("url");
			}

			#endregion
			
			Opc.Server server = null;

			// instantiate the factory based on the scheme.
			if (url.Scheme == Opc.UrlScheme.HTTP)
			{
				server = new Opc.Da.Server(
					new OpcXml.Factory(),
					url);							
			}

			else if (url.Scheme == Opc.UrlScheme.OPCDA )
			{
				server = new Opc.Da.Server(
					new OpcCom.Factory(),
					url);	
			}

			else if (url.Scheme == Opc.UrlScheme.OPCAE )
			{
				server = new Opc.Ae.Server(
					new OpcCom.Factory(),
					url);	
			}

			else if (url.Scheme == Opc.UrlScheme.OPCHDA )
			{
				server = new Opc.Hda.Server(
					new OpcCom.Factory(),
					url);	
			}

			else if (url.Scheme == Opc.UrlScheme.OPCDX )
			{
				server = new Opc.Dx.Server(
					new OpcCom.Factory(),
					url);	
			}

			else
			{
				throw new NotSupportedException(url.Scheme);
			}

			// return server.
			return server;
		}				
	}



}
