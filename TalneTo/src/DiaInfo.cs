using System;

namespace TalneTo
{
	[Serializable()]
	public struct DIAINFO
	{
		// readmode means read data from memory or subscription
		//0 memory 1 subscription
		public int ReadMode;
		public int Interval;		
		/// <summary>
		/// Because the struct is Serializable, any object stored here must itself be serializable
		/// or serialization fails at run time.
		/// </summary>
		public object Parameter;
		//ÄÜÌá¹©¸ü¸ßµÄ¾«¶È ¸¡¶¯µãÖµÆÁ±Î·¶Î§()
		public float DeadBand;
	}
}
