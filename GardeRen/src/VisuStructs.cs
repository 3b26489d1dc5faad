/*
 * Two sequentially laid out structs hidden from COM: four limit-formula strings from HiHi to LoLo,
 * and two item names with an integer mode.
 */
using System.Runtime.InteropServices;

namespace GardeRen  
{
	[StructLayout(LayoutKind.Sequential), ComVisible(false)]
	public struct DYNAMICLIMITSTRUCT
	{
		public string FormularHiHi;
		public string FormularHi;
		public string FormularLo;
		public string FormularLoLo;
	} 


	#region structs for GoodOrF2VALUES-Combobox
	
	[StructLayout(LayoutKind.Sequential), ComVisible(false)]
	public struct GOODOF2VALUESSTRUCT
	{
		public string	szItemName1;
		public string	szItemName2;
		public int	nMode;
	} 


	#endregion


}
