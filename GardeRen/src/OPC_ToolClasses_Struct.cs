/*
 * Defines OPC write support: a value carrying its timestamp and quality, and per-item write
 * options.
 */
using System;
using Opc;
using Opc.Da;


namespace GardeRen
{

	public enum comReturnCodes : long
	{
		SUCCESS = 0,
		TIMEOUT = -7
	};

	/// <summary>
	/// ComVisible(false) keeps this struct out of COM type exports even when the assembly is COM
	/// visible.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public struct VALUETOWRITE
	{
		public object Value;
		public DateTime Timestamp;
		public Quality quality;
	}


	/// <summary>
	/// Übergabestruktur für die aktiven Tags
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public struct WRITEVALUESTRUCT
	{
		public string szItemName;
		public int nArrayIndex;
		public bool bWithTimestamp;
		public bool bWithQuality;
		public string szConditionFormular; // Formelentry
	}
}
